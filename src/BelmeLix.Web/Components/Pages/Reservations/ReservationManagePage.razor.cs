/*
 * Builds the reservation form. It loads customers, rooms, meal plans, statuses, currencies and
 * services, then fills the model from an existing reservation or starts a new one, and preloads a
 * customer or room given in the route. In edit mode it also fetches the room's reserved dates. A
 * mode switch chooses filtering by date or by room.
 */
using System.ComponentModel.DataAnnotations;
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Application.ViewModels.Room;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Route("/spravovat-rezervaci/{reservationId:int}")]
[Route("/vytvorit-rezervaci")]
[Route("/vytvorit-rezervaci/zakaznik/{customerId:int}")]
[Route("/vytvorit-rezervaci/pokoj/{roomId:int}")]
partial class ReservationManagePage : ComponentBase
{
    [Parameter] public int? reservationId { get; set; }

    [Parameter] public int? customerId { get; set; }

    [Parameter] public int? roomId { get; set; }

    /// <summary>
    /// Inicializační metoda komponenty.
    /// Načte data pro comboboxy, aktuální rezervaci (pokud se jedná o režim úpravy) a předvybraného zákazníka či pokoj.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Today's date from the local clock as yyyy-MM-dd text, with the time dropped.
        _today = DateTime.Now.Date.ToString("yyyy-MM-dd");

        _customers = await _customerService.GetCustomersAsync();

        _rooms = await _roomService.GetRoomsAsync();

        _mealPlans = await _mealPlanService.GetMealPlansAsync();

        _statuses = await _reservationService.GetReservationStatusesAsync();

        _currencies = await _currencyService.GetCurrenciesAsync();

        _services = await _serviceService.GetAllAsync();

        if (reservationId.HasValue)
        {
            model = _mapper.Map<ReservationFormViewModel>(await _reservationService.GetReservationByIdAsync(reservationId.Value));

            // Uses model.RoomId, so the mapping above must come first; in create mode this field
            // is not assigned here.
            _disableDates = await _reservationService.GetReservedDatesAsync(model.RoomId, reservationId.Value);
        }
        else
        {
            model = new ReservationFormViewModel();
        }

        // Each route sets at most one of the three ids, so through routing only one of these
        // branches or the edit branch runs.
        if (customerId.HasValue)
            _customer = await _customerService.GetCustomerById(customerId.Value);

        if (roomId.HasValue)
            _room = await _roomService.GetRoomByIdAsync(roomId.Value);
    }
    
    /// <summary>
    /// Přepíná mezi režimy filtrování (podle data nebo podle pokoje).
    /// </summary>
    /// <param name="mode">Zda se jedná o filtrování pomocí data, či číslem pokoje.</param>
    private void ChangeMode(ReservationMode mode)
    {
        // Calls made while isSetting is true return without changing the mode.
        if (isSetting)
            return;
        
        isSetting = true;

        _mode = mode;
        
        isSetting = false;
    }

    private enum ReservationMode
    {
        /// <summary>
        /// Being 0, ByDate is the value an unassigned mode has.
        /// </summary>
        ByDate = 0,
        ByRoom = 1
    }
}
