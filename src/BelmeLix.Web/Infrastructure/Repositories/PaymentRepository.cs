/*
 * Stores payments, keyed by Guid and tied to a reservation and a payment method. It reads them
 * back as PaymentViewModel lists or as a DetailPaymentViewModel that also carries the payment's
 * items, each linking an amount to an invoice. Reads, update and delete go through
 * GetInstance<IPaymentRepository>(), while create adds to _context.Payments and does not save.
 * Read-by-id and delete treat an unknown id as absent, whereas update uses SingleAsync and throws.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories
{
    public partial class PaymentRepository : IPaymentRepository
    {
        public async Task CreatePaymentAsync(PaymentFormViewModel payment)
        {
     // Id is not assigned here, and no Items are created with the payment.
     var paymentEntity = new Payment
     {
     Date = payment.Date,
     ReservationId = payment.ReservationId,
     Amount = payment.Amount,
     Applied = payment.Applied,
     Description = payment.Description,
     PaymentMethodId = payment.PaymentMethodId,
     BankAccount = payment.BankAccount,
     };
  
     // AddAsync only stages the payment; this method does not save, so the insert happens on the
     // next SaveChangesAsync against _context.
     await _context.Payments.AddAsync(paymentEntity);
        }

        public async Task DeletePaymentAsync(Guid id)
        {
            // An unknown id yields null, so neither the removal nor the save runs.
            var paymentEntity = await GetInstance<IPaymentRepository>().DbSet().SingleOrDefaultAsync(p => p.Id == id);

            if (paymentEntity != null)
            {
                GetInstance<IPaymentRepository>().DbSet().Remove(paymentEntity);
                await GetInstance<IPaymentRepository>().SaveChangesAsync();
            }
        }

        public async Task<DetailPaymentViewModel?> GetPaymentByIdAsync(Guid id)
        {
            // Items are projected in the same query into ItemPaymentViewModel, and
            // SingleOrDefaultAsync gives null when no payment has this id.
            return await GetInstance<IPaymentRepository>().DbSet().Where(a => a.Id == id).Select(payment => new DetailPaymentViewModel
            {
            Id = payment.Id,
            Date = payment.Date,
            ReservationId = payment.ReservationId,
            Amount = payment.Amount,
            Applied = payment.Applied,
            Description = payment.Description,
            PaymentMethodId = payment.PaymentMethodId,
            BankAccount = payment.BankAccount,
            Items = payment.Items.Select(a => new ItemPaymentViewModel()
            {
            Id = a.Id,
            Amount = a.Amount,
            InvoiceId = a.InvoiceId,
            PaymentId = a.PaymentId
            }).ToList()
                
            }).SingleOrDefaultAsync();
            
        }

        public Task<List<PaymentViewModel>> GetPaymentsAsync()
        {
      
            // Not marked async: the ToListAsync task is returned directly for the caller to await,
            // and every payment is returned with no filter or ordering.
            return GetInstance<IPaymentRepository>().DbSet().Select(payment => new PaymentViewModel
            {
                Id = payment.Id,
                Date = payment.Date,
                ReservationId = payment.ReservationId,
                Amount = payment.Amount,
                Applied = payment.Applied,
                Description = payment.Description,
                PaymentMethodId = payment.PaymentMethodId,
                BankAccount = payment.BankAccount,  
            }).ToListAsync();
        }

        public async Task<List<PaymentViewModel>> GetPaymentsByReservationIdAsync(int reservationId)
        {
            // Filters on the ReservationId column itself rather than through a navigation; an
            // unknown reservation yields an empty list.
            return await GetInstance<IPaymentRepository>().DbSet().Where(a => a.ReservationId == reservationId).Select(payment => new PaymentViewModel
        {
            Id = payment.Id,
            Date = payment.Date,
            ReservationId = payment.ReservationId,
            Amount = payment.Amount,
            Applied = payment.Applied,
            Description = payment.Description,
            PaymentMethodId = payment.PaymentMethodId,
            BankAccount = payment.BankAccount,  
        }).ToListAsync();
        }

        public async Task UpdatePaymentAsync(PaymentFormViewModel payment)
        {
   
  var dbset = GetInstance<IPaymentRepository>().DbSet();
  // SingleAsync throws when the form's Id matches no payment.
  var paymentEntity = await dbset.SingleAsync(p => p.Id == payment.Id);
   
   if (paymentEntity != null)
   {
   // All seven editable fields are overwritten, ReservationId and PaymentMethodId included, so a
   // payment can be moved to another reservation or method; its Items are left untouched.
   paymentEntity.Date = payment.Date;
   paymentEntity.ReservationId = payment.ReservationId;
   paymentEntity.Amount = payment.Amount;
   paymentEntity.Applied = payment.Applied;
   paymentEntity.Description = payment.Description;
   paymentEntity.PaymentMethodId = payment.PaymentMethodId;
   paymentEntity.BankAccount = payment.BankAccount;
   }
   
          // Writes the changes made to the tracked entity above.
          await GetInstance<IPaymentRepository>().SaveChangesAsync();
        }
    }
}
