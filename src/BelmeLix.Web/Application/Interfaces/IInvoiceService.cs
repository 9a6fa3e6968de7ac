using BelmeLix.Application.ViewModels.Invoice;

namespace BelmeLix.Application.Interfaces;

/// <summary>What the invoice and payment pages ask of the invoice service.</summary>
public interface IInvoiceService
{
    Task<List<InvoiceViewModel>> GetAll();
    Task<DetailInvoiceViewModel?> GetById(int id);
    Task Delete(int id);
    Task<string> GetLastInvoiceVariableSymbol();
    Task<int> Create(InvoiceFormViewModel invoice);
    Task Update(InvoiceFormViewModel invoice);
}
