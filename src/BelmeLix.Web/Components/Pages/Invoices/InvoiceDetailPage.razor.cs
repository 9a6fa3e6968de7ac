/*
 * Loads one invoice by its integer route id, falling back to default data when none is found, then
 * loads the currency list for display.
 */
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Currency;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace BelmeLix.Web.Components.Pages.Invoices
{
    [Route("/faktura/{invoiceId:int}")]
    public partial class InvoiceDetailPage : ComponentBase
    {
        [Parameter]
        public int InvoiceId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            invoice = await _service.GetById(InvoiceId);
            // A missing invoice is replaced with default data, so invoice is not null after this
            // step.
            if (invoice is null)
                invoice = CreateDefaultInvoiceData();

            currencies = await currencyService.GetAll();
        }
    }
}
