/*
 * Shows one invoice from the route id together with all of its reservations. It loads the invoice
 * and returns the user to the list when none is found. It then reads the reservations filtered by
 * that invoice's id on a single page of int.MaxValue size.
 */
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Reservation;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Authorize]
[Route("/rezervace/{id:int}")]
public partial class ReservationDetailPage : ComponentBase
{
    /// <summary>
    /// Filled from the {id:int} route segment, because Blazor matches route parameters to
    /// properties case-insensitively.
    /// </summary>
    [Parameter] public int Id { get; set; } // Parameter for id

    protected override async Task OnInitializedAsync()
    {
        invoice = await InvoiceUiService.ReadOne(Id);

        if (invoice == null)
        {
            NavigationManager.NavigateTo($"/rezervace");
            return;
        }

        // The filter uses the id of the loaded invoice.
        var reservationsFilter = new ReservationsFilterViewModel();
        reservationsFilter.InvoiceId = invoice.Id;
        reservationsFilter.Page = 0;
        reservationsFilter.Size = int.MaxValue;

        reservations = await ReservationUiService.ReadPage(reservationsFilter);

        StateHasChanged();

        base.OnInitialized();
    }
}
