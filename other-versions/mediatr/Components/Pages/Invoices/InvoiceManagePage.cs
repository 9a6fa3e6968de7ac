/*
 * Serves editing an invoice and creating one, either on its own or from a reservation, and picks
 * the case by which route value is bound. An invoice id starts a lookup that redirects to the
 * invoice list on failure. A reservation id gives a trail through that reservation's detail, and
 * with neither value the page gets the plain create trail.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.ApplicationState;
using BelmeLix.Application.Models.Invoices.Queries.GetInvoiceById;
using BelmeLix.Application.ViewModels.Invoice;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Invoices;

[Authorize]
[Route("/spravovat-fakturu/{invoiceId:int}")]
[Route("/vytvorit-fakturu")]
[Route("/vytvorit-fakturu/rezervace/{reservationId:int}")]
public partial class InvoiceManagePage : ComponentBase
{
    [Parameter] public int? invoiceId { get; set; }
    [Parameter] public int? reservationId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The int route constraints mean a bound id is always numeric, so once the null check
        // passes the cast below cannot fail.
        if (invoiceId != null)
        {
            SignificantLoading++;
            var request = new GetInvoiceByIdRequest
            {
                InvoiceId = (int)invoiceId
            };
            var response = await Mediator.Send(request);
            // A missing invoice sends the user back to the invoice list instead of leaving them on
            // an empty form.
            if(!response.IsSucceeded)
            {
                NavigationManager.NavigateTo(Routes.Invoice);
                SignificantLoading--;
                return;
            }
            invoiceViewModel = Mapper.Map<InvoiceViewModel>(response.Value);
            // The trail ends at the invoice's detail entry; for invoiceId 12 it is Home, Invoice,
            // then the detail route formatted with 12.
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Invoice,
                string.Format(Routes.FromRouteDetail, invoiceId)
            };
            SignificantLoading--;
        }
        else if (reservationId != null)
        {
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Reservation,
                string.Format(Routes.FromRouteDetail, reservationId),
                string.Format(Routes.FromRouteCreateInvoice, reservationId)
            };
        }
        else
        {
            BreadcrumbHandler.Paths = new List<string>()
            {
                Routes.Home,
                Routes.Invoice,
                Routes.InvoiceCreate
            };
        }

        await base.OnInitializedAsync();
    }
}
