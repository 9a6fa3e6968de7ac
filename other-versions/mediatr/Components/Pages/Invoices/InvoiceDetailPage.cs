/*
 * Shows one invoice chosen by the integer route id. Once HandleBreadcrumbRequest permits, it
 * fetches the invoice through the mediator and sets the detail trail only when the lookup
 * succeeds.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.ViewModels.Invoice;
using Microsoft.AspNetCore.Components;
using BelmeLix.Application.Models.Invoices.Queries.GetInvoiceById;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;


namespace BelmeLix.Web.Components.Pages.Invoices;

[Authorize]
[Route("/faktura/{invoiceId:int}")]
public partial class InvoiceDetailPage : ComponentBase
{
    /// <summary>
    /// The route template spells this parameter invoiceId, and Blazor matches route parameter names
    /// without regard to case, so it still binds here.
    /// </summary>
    [Parameter] public int InvoiceId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        SignificantLoading++;
        
        bool result = await HandleBreadcrumbRequest();
        if (!result)
            return;
        
        var request = new GetInvoiceByIdRequest
        {
            InvoiceId = InvoiceId
        };
    
        var response = await Mediator.Send(request);
        
        // On failure there is no redirect, and the trail set before stays in place.
        if(!response.IsSucceeded)
        {
            SignificantLoading--;
            return;
        }

        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Invoice,
            string.Format(Routes.FromRouteDetail, InvoiceId)
        };
        
        SignificantLoading--;
    }
}
