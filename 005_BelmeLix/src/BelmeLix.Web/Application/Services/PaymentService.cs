using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>Payments through 001's repositories; the names that the lists show are added after the query.</summary>
public class PaymentService(IPaymentRepository payments, IPaymentMethodRepository paymentMethods, BelmeLixDbContext context)
{
    public async Task<List<PaymentViewModel>> GetPaymentsAsync()
    {
        var list = await payments.GetPaymentsAsync();
        await AddNamesAsync(list);
        return list.OrderByDescending(p => p.Date).ToList();
    }

    public Task DeletePaymentAsync(Guid id) => payments.DeletePaymentAsync(id);

    private async Task AddNamesAsync(List<PaymentViewModel> list)
    {
        var methods = (await paymentMethods.GetAllPaymentMethodsAsync()).ToDictionary(m => m.Id, m => m.Title);
        var reservationIds = list.Where(p => p.ReservationId != null).Select(p => p.ReservationId!.Value).Distinct().ToList();
        var reservations = await context.Reservations.Where(r => reservationIds.Contains(r.Id))
            .Select(r => new { r.Id, Name = r.Customer!.Person.FirstName + " " + r.Customer.Person.LastName, Symbol = r.Currency != null ? r.Currency.Symbol : null })
            .ToDictionaryAsync(r => r.Id);
        var ids = list.Select(p => p.Id).ToList();
        var numbers = (await context.PaymentItems.Where(i => ids.Contains(i.PaymentId))
                .Select(i => new { i.PaymentId, i.Invoice!.InvoiceNumber }).ToListAsync())
            .GroupBy(i => i.PaymentId).ToDictionary(g => g.Key, g => string.Join(", ", g.Select(i => i.InvoiceNumber)));
        foreach (var payment in list)
        {
            payment.PaymentMethodName = methods.GetValueOrDefault(payment.PaymentMethodId);
            if (payment.ReservationId != null && reservations.TryGetValue(payment.ReservationId.Value, out var reservation))
            {
                payment.CustomerName = reservation.Name;
                payment.CurrencySymbol = reservation.Symbol;
            }
            payment.InvoiceNumber = numbers.GetValueOrDefault(payment.Id, "");
        }
    }
}
