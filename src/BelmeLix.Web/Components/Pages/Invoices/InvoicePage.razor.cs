using Microsoft.AspNetCore.Components;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Invoice;

namespace BelmeLix.Web.Components.Pages.Invoices;

/// <summary>
/// Code-behind komponenta pro stránku seznamu faktur.
/// </summary>
[Route("/faktury")]
public partial class InvoicePage : ComponentBase
{
    [Inject] IInvoiceService InvoiceService { get; set; } = null!;

    protected List<InvoiceViewModel> invoices = [];

    /// <inheritdoc />
    /// <remarks>
    /// Načte všechny faktury při inicializaci komponenty.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        invoices = await InvoiceService.GetAll();
    }

    /// <summary>
    /// Smaže fakturu a aktualizuje seznam faktur.
    /// </summary>
    /// <param name="invoiceId">ID faktury k odstranění.</param>
    /// <param name="isConfirmed">Potvrzení smazání z modálu.</param>
    public async Task DeleteInvoice(int invoiceId, bool isConfirmed)
    {
        if (!isConfirmed) return;
        await InvoiceService.Delete(id: invoiceId);
        invoices = await InvoiceService.GetAll();
    }
}
