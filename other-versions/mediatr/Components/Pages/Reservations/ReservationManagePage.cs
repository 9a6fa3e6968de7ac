/*
 * Creates or edits a booking, which is an invoice holding one or more room reservations. On load
 * it reads users and all rooms. With a reservation id it copies the invoice's dates, employee and
 * customer and reads the invoice's reservations. Otherwise it starts an empty invoice, optionally
 * preset with the customer from the route, or switches to ByRoom and queues one reservation for
 * the room in the route. In ByDate mode, OnSelectDates replaces the queue with one reservation for
 * the first room free on the picked day. Submit changes only the invoice when editing; when
 * creating, it adds the invoice first and then the queued reservations under its id.
 */
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Reservation;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Authorize]
[Route("/spravovat-rezervaci/{reservationId:int}")]
[Route("/vytvorit-rezervaci")]
[Route("/vytvorit-rezervaci/zakaznik/{customerId:int}")]
[Route("/vytvorit-rezervaci/pokoj/{roomId:int}")]
public partial class ReservationManagePage : ComponentBase
{
    /// <summary>
    /// Used as an invoice id by ReadOne, UpdateOne and the detail link.
    /// </summary>
    [Parameter] public int? reservationId { get; set; } // Parameter for id

    /// <summary>
    /// Each of the three ids comes from its own route, so a request sets at most one of them.
    /// </summary>
    [Parameter] public int? customerId { get; set; }

    [Parameter] public int? roomId { get; set; }

    /// <summary>
    /// Sets how the queued reservations are built: from a picked date, or from the room in the
    /// route.
    /// </summary>
    private enum ReservationMode
    {
        ByDate = 0,
        ByRoom = 1,
    }

    protected override async Task OnInitializedAsync()
    {
        users = await UserUiService.ReadPage(new BelmeLix.Application.ViewModels.Employee.UserFilterViewModel());

        var roomFilter = new RoomFilterViewModel();
        roomFilter.Page = 0;
        roomFilter.Size = int.MaxValue;
        rooms = await RoomUiService.ReadPage(roomFilter);

        // ByDate is the default; only the room route switches to ByRoom.
        mode = ReservationMode.ByDate;

        if (reservationId.HasValue) { // Page in edit mode
            // A null invoice sends the user to the reservation list and skips the rest of the
            // setup.
            var loadedInvoice = await InvoiceUiService.ReadOne((int)reservationId);
            if(loadedInvoice == null) {
                NavigationManager.NavigateTo($"/rezervace");
                return;
            }
            invoice = new UpdateInvoiceViewModel {
                StartDate = loadedInvoice.StartDate,
                EndDate = loadedInvoice.EndDate,
                EmployeeId = loadedInvoice.Employee.Id,
                CustomerId = loadedInvoice.Customer.Id
            };

            reservations = await ReservationUiService.ReadPage(new ReservationsFilterViewModel { InvoiceId = loadedInvoice.Id });
            mode = ReservationMode.ByDate;

            StateHasChanged();
        } else { // Page in create mode
            invoice = new UpdateInvoiceViewModel();
            if(customerId.HasValue) {
                invoice.CustomerId = customerId.Value;
            }
            if (roomId.HasValue) {
                mode = ReservationMode.ByRoom;
                var room = await RoomUiService.ReadOne(roomId.Value);

                if (room == null) {
                    NavigationManager.NavigateTo($"/rezervace");
                    return;
                }

                // DefaultRentPrice is cast to int before integer division by 24, so 2400 gives 100
                // and 1000 gives 41, with the remainder dropped.
                var reservation = new CreateReservationViewModel {
                    RentPrice = (int)room.DefaultRentPrice / 24, // Basic hour cost
                    RoomId = room.Id,
                    DepositPrice = room.DefaultDepositPrice,
                };

                // The reservations object and its Data list must already exist here, since the
                // entry is added to them without a null check.
                reservations.Data.Add(reservation);

                StateHasChanged();
            }
            StateHasChanged();
        }
        base.OnInitialized();
    }

    /// <summary>
    /// The form does not await this async void handler, so loading state and redraws are driven by
    /// explicit StateHasChanged calls.
    /// </summary>
    private async void Submit(EditContext context)
    {
        if (context.Validate())
        {
            SubmitLoading = true;
            StateHasChanged();

            if (reservationId.HasValue)
            { // Page in edit mode
                // Edit mode sends only the invoice; existing reservations are left as they are.
                var res = await InvoiceUiService.UpdateOne((int)reservationId, invoice);

                if(res != null) {
                    Snackbar.Add("Rezervace úspěšně upravena!", Severity.Success);
                    NavigationManager.NavigateTo($"/rezervace/{reservationId}");
                }
                else {
                    Snackbar.Add("Nepodařilo se upravit rezervaci", Severity.Error);
                }
            }
            else
            { // Page in create mode
                
                var res = await InvoiceUiService.CreateOne(invoice);

                // ByDate mode creates at most one reservation, from the first queued entry,
                // re-reading the room so prices come from its current defaults.
                if(res != null && mode == ReservationMode.ByDate) { // Reservation by dates
                    if (reservations.Data != null && reservations.Data.Count > 0) {
                        var room = await RoomUiService.ReadOne((int)reservations.Data[0].RoomId);

                        var reservation = new CreateReservationViewModel {
                            RentPrice = (int)room.DefaultRentPrice / 24, // Basic hour cost
                            RoomId = room.Id,
                            InvoiceId = res.Id,
                            DepositPrice = room.DefaultDepositPrice,
                        };

                        await ReservationUiService.CreateOne(reservation);
                    }
                }
                else if (res != null) { // Reservation by rooms
                    if (reservations.Data != null) {
                        foreach (var rez in reservations.Data) {
                            var room = await RoomUiService.ReadOne((int)rez.RoomId);
                            var reservation = new CreateReservationViewModel {
                                RentPrice = (int)room.DefaultRentPrice / 24, // Basic hour cost
                                RoomId = room.Id,
                                InvoiceId = res.Id,
                                DepositPrice = room.DefaultDepositPrice,
                            };

                            await ReservationUiService.CreateOne(reservation);
                        }
                    }
                }

                // Success depends only on the invoice being created; the results of the
                // reservation calls are not checked.
                if (res != null) {
                    Snackbar.Add("Nová rezervace úspěšně vytvořena!", Severity.Success);
                    NavigationManager.NavigateTo($"/rezervace/{res.Id}");
                }
                else {
                    Snackbar.Add("Nepodařilo se vytvořit novou rezervaci", Severity.Error);
                }
            }

            SubmitLoading = false;
            StateHasChanged();

        }
        else
        {
            // Validation failed
        }
    }

    /// <summary>
    /// Does nothing outside ByDate mode. A null date clears the queue. Otherwise it searches a
    /// one-day window from the picked date: a date at midnight gives a range ending at midnight the
    /// next day.
    /// </summary>
    private async void OnSelectDates(DateTime? date) {
        if(mode == ReservationMode.ByDate) {
            if(date == null) {
                reservations.Data = new List<CreateReservationViewModel>();
            }
            else {
                var filter = new RoomFilterViewModel();
                filter.Page = 0;
                filter.Size = int.MaxValue;
                filter.DateStart = date;
                filter.DateEnd = date?.AddDays(1);

                var rooms = await RoomUiService.ReadPage(filter);

                // Only the first room returned is queued; when no room is free, the queue is
                // emptied.
                if (rooms.Data.Count > 0) {
                    var room = rooms.Data[0];
                    var reservation = new CreateReservationViewModel {
                        RentPrice = (int)room.DefaultRentPrice / 24, // Basic hour cost
                        RoomId = room.Id,
                        DepositPrice = room.DefaultDepositPrice,
                    };

                    reservations.Data = new List<CreateReservationViewModel>{
                        reservation
                    };
                }
                else {
                    reservations.Data = new List<CreateReservationViewModel>();
                }
            }

            // Needed because this async void callback changes state after an await.
            StateHasChanged();
        }
    }
}
