using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;

namespace BelmeLix.Infrastructure.Repositories;

public partial class InsuranceCompanyRepository(IDbContext context, IServiceProvider services)
    : Repository<InsuranceCompany>(context, services);

public partial class InvoiceRepository(IDbContext context, IServiceProvider services)
    : Repository<Invoice>(context, services);

public partial class MealPlanRepository(IDbContext context, IServiceProvider services)
    : Repository<MealPlan>(context, services);

public partial class PaymentMethodRepository(IDbContext context, IServiceProvider services)
    : Repository<PaymentMethod>(context, services);

public partial class PaymentRepository(IDbContext context, IServiceProvider services)
    : Repository<Payment>(context, services);
