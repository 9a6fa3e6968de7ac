/*
 * Maps payment methods, each with a title, description and IsActive flag, between
 * PaymentMethodViewModel and the PaymentMethod entity, using the DbSet that
 * GetInstance<IPaymentMethodRepository>() supplies. Create, delete and update save at once.
 * Every lookup by id uses SingleAsync, so an unknown id throws in delete, read and update alike.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories
{
    public partial class PaymentMethodRepository : IPaymentMethodRepository
    {
        public async Task CreatePaymentMethodAsync(PaymentMethodViewModel model)
        {
            var paymentMethod = new PaymentMethod()
            {
                Title = model.Title,
                Description = model.Description,
                IsActive = model.IsActive
            };

            await GetInstance<IPaymentMethodRepository>().DbSet().AddAsync(paymentMethod);
            await GetInstance<IPaymentMethodRepository>().SaveChangesAsync();
        }

        public async Task DeletePaymentMethodAsync(int id)
        {
            // SingleAsync throws when no payment method has this id.
            var paymentMethod = await GetInstance<IPaymentMethodRepository>().DbSet().SingleAsync(a => a.Id == id);
            
            if (paymentMethod != null)
            {
               GetInstance<IPaymentMethodRepository>().DbSet().Remove(paymentMethod);
                await GetInstance<IPaymentMethodRepository>().SaveChangesAsync();
            }
        }

        public async Task<List<PaymentMethodViewModel>> GetAllPaymentMethodsAsync()
        {
            // The projection runs in the query, so only the four mapped columns are read and the
            // results are not tracked.
            return await GetInstance<IPaymentMethodRepository>().DbSet().Select(p => new PaymentMethodViewModel
            {
                Id = p.Id,
                Title = p.Title,
                Description = p.Description,
                IsActive = p.IsActive
            }).ToListAsync();
        }

        public async Task<PaymentMethodViewModel> GetPaymentMethodByIdAsync(int id)
        {
            // Unlike the list query, the whole entity is loaded here and then copied field by
            // field; SingleAsync throws when the id is unknown.
            var paymentMethod = await GetInstance<IPaymentMethodRepository>().DbSet().SingleAsync(p => p.Id == id);

            if (paymentMethod == null)
                return null;
            
            return new PaymentMethodViewModel
            {
                Id = paymentMethod.Id,
                Title = paymentMethod.Title,
                Description = paymentMethod.Description,
                IsActive = paymentMethod.IsActive
            };
        }

        public async Task UpdatePaymentMethodAsync(PaymentMethodViewModel model)
        {
            // All three editable fields of the tracked entity are overwritten from the model, so
            // IsActive can be switched off as well as on; SingleAsync throws for an unknown Id.
            var paymentMethod = await GetInstance<IPaymentMethodRepository>().DbSet().SingleAsync(p => p.Id == model.Id);

            paymentMethod.Title = model.Title;
             paymentMethod.Description = model.Description;
         paymentMethod.IsActive = model.IsActive;
           
           await GetInstance<IPaymentMethodRepository>().SaveChangesAsync();
        }
    }
}
