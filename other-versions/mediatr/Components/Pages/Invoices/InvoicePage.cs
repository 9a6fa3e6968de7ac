/*
 * Lists invoices and deletes them. Initialization sets the two-step trail after
 * HandleBreadcrumbRequest allows it. HandleDeleteAction asks the browser to confirm, sends a
 * delete request and reloads the page when the delete succeeds.
 */
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.Features.Invoices.Commands.DeleteInvoiceById;
using BelmeLix.Application.Features.Invoices.Queries.GetInvoices;
using BelmeLix.Application.Helpers;
using BelmeLix.Application.ViewModels.Invoice;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Invoices;

[Authorize]
[Route("/faktury")]
public partial class InvoicePage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        SignificantLoading++;
        
        bool result = await HandleBreadcrumbRequest();
        if (!result)
            return;
        
        BreadcrumbHandler.Paths = new List<string>()
        { 
            Routes.Home,
            Routes.Invoice
        };
        
        SignificantLoading--;
    }

    /// <summary>
    /// Takes the id of the row to remove; the browser's confirm dialog returns false on cancel, and
    /// then nothing is sent.
    /// </summary>
    private async Task HandleDeleteAction(int invoiceId)
    {
        bool isConfirmed = await JsRuntime.InvokeAsync<bool>("confirm", "Opravdu chcete smazat tuto fakturu?");
        if (!isConfirmed)
            return;
        
        SignificantLoading++;
        
        var request = new DeleteInvoiceByIdRequest
        {
            InvoiceId = invoiceId
        };
        var result = await Mediator.Send(request);
        
        if (!result.IsSucceeded)
        {
            SignificantLoading--;
            return;
        }
        
        // A full browser reload fetches the list again instead of updating it in place; a failed
        // delete skips the reload, so the list stays as shown.
        await JsRuntime.InvokeVoidAsync("location.reload");

        SignificantLoading--;
    }
}
