/*
 * Declares the data-access contracts for insurance companies, invoices and their lines, meal
 * plans, payment methods and payments. Every repository extends IRepository, so besides its typed
 * operations a caller can query the entity's DbSet directly and commit with SaveChangesAsync.
 * InvoiceService and PaymentService rely on that to read the tracked Local entities after a create
 * and to save rows added afterwards. The typed operations take and return view models, with
 * GetInvoiceEntityByIdAsync as the one that hands out an entity.
 */
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.MealPlan;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Interfaces;

/// <summary>What every repository hands out: its entity's table and the save of its context.</summary>
public interface IRepository<TEntity> where TEntity : class
{
    /// <summary>
    /// Exposed so that services can compose their own queries or inspect Local tracked entries
    /// beyond the typed methods.
    /// </summary>
    DbSet<TEntity> DbSet();
    /// <summary>
    /// Commits the pending changes of the repository's context; PaymentService calls it after
    /// adding an item to a payment the repository created.
    /// </summary>
    Task<int> SaveChangesAsync();
}

public interface IInsuranceCompanyRepository : IRepository<InsuranceCompany>
{
    Task CreateInsuranceCompanyAsync(InsuranceCompanyViewModel model);
    Task DeleteInsuranceCompanyAsync(int id);
    Task<List<InsuranceCompanyViewModel>> GetInsuranceCompaniesAsync();
    Task<InsuranceCompanyViewModel> GetInsuranceCompanyByIdAsync(int id);
    Task UpdateInsuranceCompanyAsync(InsuranceCompanyViewModel model);
}

public interface IInvoiceRepository : IRepository<Invoice>
{
    Task<bool> CheckIfInvoiceExistsForReservation(int reservationId);
    Task<Invoice> GetInvoiceEntityByIdAsync(int id);
    Task CreateInvoiceAsync(InvoiceFormViewModel invoice);
    Task CancelInvoiceAsync(int id);
    Task<DetailInvoiceViewModel> GetInvoiceByIdAsync(int id);
    Task<List<InvoiceViewModel>> GetInvoiceByReservationIdAsync(int reservationId);
    Task<List<InvoiceViewModel>> GetInvoicesAsync();
    Task<List<InvoiceViewModel>> GetInvoicesByCustomerIdAsync(int customerId);
    Task UpdateInvoiceAsync(InvoiceFormViewModel invoice);
    Task DeleteInvoiceAsync(int id);
}

public interface IInvoiceDetailRepository : IRepository<InvoiceDetail>
{
    /// <summary>
    /// Takes lines whose InvoiceId is already set; InvoiceService.Create fills it in first and
    /// calls SaveChangesAsync afterwards.
    /// </summary>
    Task CreateInvoiceDetail(List<InvoiceDetailViewModel> details);
}

public interface IMealPlanRepository : IRepository<MealPlan>
{
    Task CreateMealPlanAsync(MealPlanViewModel model);
    Task DeleteMealPlanAsync(int id);
    Task<MealPlanViewModel> GetMealPlanByIdAsync(int id);
    Task<List<MealPlanViewModel>> GetMealPlansAsync();
    Task UpdateMealPlanAsync(MealPlanViewModel model);
}

public interface IPaymentMethodRepository : IRepository<PaymentMethod>
{
    Task CreatePaymentMethodAsync(PaymentMethodViewModel model);
    Task DeletePaymentMethodAsync(int id);
    Task<List<PaymentMethodViewModel>> GetAllPaymentMethodsAsync();
    Task<PaymentMethodViewModel> GetPaymentMethodByIdAsync(int id);
    Task UpdatePaymentMethodAsync(PaymentMethodViewModel model);
}

public interface IPaymentRepository : IRepository<Payment>
{
    Task CreatePaymentAsync(PaymentFormViewModel payment);
    Task DeletePaymentAsync(Guid id);
    /// <summary>
    /// PaymentService.GetById relies on a null result here to skip adding names.
    /// </summary>
    Task<DetailPaymentViewModel?> GetPaymentByIdAsync(Guid id);
    Task<List<PaymentViewModel>> GetPaymentsAsync();
    Task<List<PaymentViewModel>> GetPaymentsByReservationIdAsync(int reservationId);
    Task UpdatePaymentAsync(PaymentFormViewModel payment);
}
