using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Invoice;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>Invoices through the invoice repositories; totals are summed in memory (SQLite cannot sum decimal).</summary>
public class InvoiceService(IInvoiceRepository invoices, IInvoiceDetailRepository details) : IInvoiceService
{
    public async Task<List<InvoiceViewModel>> GetAll()
    {
        var list = await invoices.GetInvoicesAsync();
        var lines = await details.DbSet().Select(d => new { d.InvoiceId, d.TotalPrice }).ToListAsync();
        var totals = lines.GroupBy(d => d.InvoiceId).ToDictionary(g => g.Key, g => g.Sum(d => d.TotalPrice));
        foreach (var invoice in list)
            invoice.Amount = totals.GetValueOrDefault(invoice.Id);
        return list.OrderByDescending(i => i.InvoiceDate).ToList();
    }

    /// <summary>Null for an unknown id (the repository's query would throw).</summary>
    public async Task<DetailInvoiceViewModel?> GetById(int id)
    {
        if (!await invoices.DbSet().AnyAsync(i => i.Id == id))
            return null;
        var invoice = await invoices.GetInvoiceByIdAsync(id);
        invoice.Amount = invoice.InvoiceDetails.Sum(d => d.TotalPrice);
        return invoice;
    }

    public Task Delete(int id) => invoices.DeleteInvoiceAsync(id);

    /// <summary>The number for a new invoice: one above the highest numeric number, else year + 001.</summary>
    public async Task<string> GetLastInvoiceVariableSymbol()
    {
        var numbers = await invoices.DbSet().Select(i => i.InvoiceNumber).ToListAsync();
        var last = numbers.Select(n => long.TryParse(n, out var v) ? v : 0).DefaultIfEmpty().Max();
        return last > 0 ? (last + 1).ToString() : $"{DateTime.Today.Year}001";
    }

    /// <summary>Saves the invoice, then its lines under the new id (the highest tracked); returns the id.</summary>
    public async Task<int> Create(InvoiceFormViewModel invoice)
    {
        await invoices.CreateInvoiceAsync(invoice);
        invoice.Id = invoices.DbSet().Local.Max(i => i.Id);
        invoice.InvoiceDetails.ForEach(d => d.InvoiceId = invoice.Id);
        await details.CreateInvoiceDetail(invoice.InvoiceDetails);
        await details.SaveChangesAsync();
        return invoice.Id;
    }

    public Task Update(InvoiceFormViewModel invoice)
    {
        invoice.InvoiceDetails.ForEach(d => d.InvoiceId = invoice.Id);
        return invoices.UpdateInvoiceAsync(invoice);
    }
}
