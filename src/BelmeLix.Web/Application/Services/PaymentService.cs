/*
 * Serves the payment pages by combining the payment repositories with direct context queries.
 * Lists and details come from the repository and are then filled in by AddNamesAsync with the
 * method title, customer name, currency symbol and invoice numbers, each fetched in one batch.
 * Create takes the reservation from the chosen invoice, lets the repository add the payment, then
 * finds the new entity among the tracked ones and attaches one PaymentItem before a second save.
 * Update keeps the amount of a single item in step with the payment's amount.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>Payments through the payment repositories; the names that the lists show are added after the query.</summary>
public class PaymentService(IPaymentRepository payments, IPaymentMethodRepository paymentMethods, BelmeLixDbContext context) : IPaymentService
{
    public async Task<List<PaymentViewModel>> GetPaymentsAsync()
    {
        var list = await payments.GetPaymentsAsync();
        await AddNamesAsync(list);
        return list.OrderByDescending(p => p.Date).ToList();
    }

    public Task DeletePaymentAsync(Guid id) => payments.DeletePaymentAsync(id);

    public async Task<DetailPaymentViewModel?> GetById(Guid id)
    {
        var payment = await payments.GetPaymentByIdAsync(id);
        if (payment != null)
            await AddNamesAsync([payment]);
        return payment;
    }

    public Task<List<PaymentMethodViewModel>> GetAllPaymentMethods() => paymentMethods.GetAllPaymentMethodsAsync();

    /// <summary>Saves the payment with one item settling the chosen invoice; the reservation is the invoice's.</summary>
    public async Task<Guid> Create(PaymentFormViewModel payment)
    {
        // SingleAsync throws when InvoiceId matches no invoice, so nothing is created for an
        // unknown invoice.
        payment.ReservationId = await context.Invoices.Where(i => i.Id == payment.InvoiceId).Select(i => i.ReservationId).SingleAsync();
        await payments.CreatePaymentAsync(payment);
        // Single needs exactly one tracked payment in the Added state, so CreatePaymentAsync must
        // add without saving and no other new payment may be pending.
        var entity = payments.DbSet().Local.Single(p => context.Entry(p).State == EntityState.Added);
        entity.Items.Add(new PaymentItem { InvoiceId = payment.InvoiceId, Amount = payment.Amount });
        // One save then writes the payment together with its item.
        await payments.SaveChangesAsync();
        return entity.Id;
    }

    /// <summary>Saves the payment's fields; a payment settling one invoice keeps its item's amount equal to its own.</summary>
    public async Task Update(PaymentFormViewModel payment)
    {
        var items = await context.PaymentItems.Where(i => i.PaymentId == payment.Id).ToListAsync();
        if (items.Count == 1)
            items[0].Amount = payment.Amount;
        await payments.UpdatePaymentAsync(payment);
    }

    private async Task AddNamesAsync(List<PaymentViewModel> list)
    {
        // Methods are keyed by id; an unknown method id leaves PaymentMethodName null.
        var methods = (await paymentMethods.GetAllPaymentMethodsAsync()).ToDictionary(m => m.Id, m => m.Title);
        var reservationIds = list.Where(p => p.ReservationId != null).Select(p => p.ReservationId!.Value).Distinct().ToList();
        // Fetches all distinct reservation ids in one query and keys the results by reservation
        // id.
        var reservations = await context.Reservations.Where(r => reservationIds.Contains(r.Id))
            .Select(r => new { r.Id, Name = r.Customer!.Person.FirstName + " " + r.Customer.Person.LastName, Symbol = r.Currency != null ? r.Currency.Symbol : null })
            .ToDictionaryAsync(r => r.Id);
        var ids = list.Select(p => p.Id).ToList();
        // The invoice numbers of a payment's items are joined with commas; for example, items on
        // invoices 1001 and 1002 give "1001, 1002". A payment without items gets an empty string.
        var numbers = (await context.PaymentItems.Where(i => ids.Contains(i.PaymentId))
                .Select(i => new { i.PaymentId, i.Invoice!.InvoiceNumber }).ToListAsync())
            .GroupBy(i => i.PaymentId).ToDictionary(g => g.Key, g => string.Join(", ", g.Select(i => i.InvoiceNumber)));
        foreach (var payment in list)
        {
            payment.PaymentMethodName = methods.GetValueOrDefault(payment.PaymentMethodId);
            // Customer name and currency symbol stay unset when the payment has no reservation or
            // its reservation was not found.
            if (payment.ReservationId != null && reservations.TryGetValue(payment.ReservationId.Value, out var reservation))
            {
                payment.CustomerName = reservation.Name;
                payment.CurrencySymbol = reservation.Symbol;
            }
            payment.InvoiceNumber = numbers.GetValueOrDefault(payment.Id, "");
        }
    }
}
