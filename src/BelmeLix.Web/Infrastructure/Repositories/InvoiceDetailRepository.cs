using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;

namespace BelmeLix.Infrastructure.Repositories;

/// <summary>
/// Stages invoice lines; the caller's save writes them. A line with an Id updates that line, one
/// without is added; each line's TotalPrice is computed from its price, discount and tax.
/// </summary>
public class InvoiceDetailRepository(IDbContext context, IServiceProvider services)
    : Repository<InvoiceDetail>(context, services), IInvoiceDetailRepository
{
    public async Task CreateInvoiceDetail(List<InvoiceDetailViewModel> details)
    {
        foreach (var model in details)
        {
            var detail = model.Id == 0 ? new InvoiceDetail() : await DbSet().FindAsync(model.Id);
            if (detail == null)
                continue;
            detail.InvoiceId = model.InvoiceId;
            detail.LinkedDestination = model.LinkedDestination;
            detail.DestinationPrice = model.DestinationPrice;
            detail.Discount = model.Discount;
            detail.Tax = model.Tax;
            detail.TotalPrice = LineTotal(model);
            if (model.Id == 0)
                await DbSet().AddAsync(detail);
        }
    }

    /// <summary>Price less the discount, plus the tax (a percentage) on what is left.</summary>
    public static decimal LineTotal(InvoiceDetailViewModel line)
    {
        var net = line.DestinationPrice - line.Discount;
        return Math.Round(net + net * line.Tax / 100m, 2);
    }
}
