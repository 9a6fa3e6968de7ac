/*
 * On load, for a signed-in user without Staff authority, creates an empty invoice, records its id
 * and the user's id in navigate, and loads the rooms that match the currentStart to currentEnd
 * range. Anonymous users and staff stop before anything is created or loaded, and a failed
 * invoice create stops the load before navigate or the rooms are set.
 */
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Reservation;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Reservation.ReservationPage;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Authorize]
[Route("/rezervace")]
public partial class ReservationPage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        var user = await authenticationService.GetCurrentUser();
        if (user == null) {
            return;
        }

        isStaff = authenticationService.HasAuthority(user, BelmeLix.Domain.Entities.Employee.AuthorityEnum.Staff);
        if (isStaff == true) {
            return;
        }

        var filter = new RoomFilterViewModel();
        filter.Page = 0;
        // int.MaxValue as the page size puts every matching room on page 0.
        filter.Size = int.MaxValue;
        filter.DateStart = currentStart;
        filter.DateEnd = currentEnd;
        // A new empty invoice is created on every load of this page by a non-staff user.
        invoice = await InvoiceUiService.CreateOne(new CreateInvoiceViewModel());
        if (invoice == null) {
            return;
        }
        navigate.InvoiceId = invoice.Id;
        navigate.EmployeeId = user.Id;
        rooms = await RoomUiService.ReadPage(filter);

        base.OnInitialized();
    }
}
