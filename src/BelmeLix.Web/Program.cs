/*
 * Wires up and starts the web app. Services register Blazor interactive server rendering, the
 * SQLite-backed context, and Identity with Employee users and a login cookie. They also register
 * AutoMapper, the repositories and application services, and five CrudApi adapters that each bind
 * one service's or repository's five operations. After Build, the database is seeded in its own
 * scope before any request is served. The pipeline then adds error handling outside Development,
 * static files from node_modules, authentication, authorization, antiforgery, static assets and
 * the Razor components.
 */
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Role;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Application.ViewModels.MealPlan;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Application.Services;
using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using BelmeLix.Infrastructure.Repositories;
using BelmeLix.Web.Components;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
// The framework's and packages' assets (_framework, _content, the styles bundle) in every environment, not only Development.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddHttpContextAccessor();

// Reads the connection string named BelmeLix from configuration.
builder.Services.AddDbContext<BelmeLixDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("BelmeLix")));
// IDbContext resolves to the same scoped BelmeLixDbContext instance, so the repositories and the
// Identity stores share one change tracker within a scope.
builder.Services.AddScoped<IDbContext>(sp => sp.GetRequiredService<BelmeLixDbContext>());

builder.Services.AddIdentity<Employee, IdentityRole>(options =>
    {
        // The seeded demo password (DEMO_PASSWORD) has neither digits nor lower-case letters.
        options.Password.RequireDigit = false;
        options.Password.RequireLowercase = false;
        options.User.RequireUniqueEmail = true;
    })
    .AddEntityFrameworkStores<BelmeLixDbContext>()
    .AddDefaultTokenProviders();
builder.Services.ConfigureApplicationCookie(options =>
{
    options.LoginPath = "/login";
    options.LogoutPath = "/logout";
    // Denied access also sends the user to the login page.
    options.AccessDeniedPath = "/login";
});
builder.Services.AddAuthorization();
// Scans this assembly for AutoMapper profiles; the empty lambda adds no further configuration.
builder.Services.AddAutoMapper(cfg => { }, typeof(Program).Assembly);

builder.Services.AddScoped<IInsuranceCompanyRepository, InsuranceCompanyRepository>();
builder.Services.AddScoped<IInvoiceRepository, InvoiceRepository>();
builder.Services.AddScoped<IInvoiceDetailRepository, InvoiceDetailRepository>();
builder.Services.AddScoped<IMealPlanRepository, MealPlanRepository>();
builder.Services.AddScoped<IPaymentMethodRepository, PaymentMethodRepository>();
builder.Services.AddScoped<IPaymentRepository, PaymentRepository>();
builder.Services.AddScoped<IFileUploadService, FileUploadService>();

builder.Services.AddScoped<AccountService>();
builder.Services.AddScoped<EmployeeService>();
builder.Services.AddScoped<CustomerService>();
// Fully qualified because Domain.Entities, which is also imported, has an entity named
// ReservationService.
builder.Services.AddScoped<BelmeLix.Application.Services.ReservationService>();
builder.Services.AddScoped<DashBoardService>();
builder.Services.AddScoped<RoomService>();
builder.Services.AddScoped<AmenityService>();
builder.Services.AddScoped<CurrencyService>();
builder.Services.AddScoped<RoomTypeService>();
builder.Services.AddScoped<RoomStatusService>();
builder.Services.AddScoped<ServiceService>();
builder.Services.AddScoped<ReviewService>();
builder.Services.AddScoped<PaymentService>();
builder.Services.AddScoped<TaskService>();
builder.Services.AddScoped<InsuranceCompanyService>();
builder.Services.AddScoped<IInvoiceService, InvoiceService>();
// These factory registrations forward each interface to the concrete scoped registration, so both
// resolve to one instance per scope.
builder.Services.AddScoped<IPaymentService>(sp => sp.GetRequiredService<PaymentService>());
builder.Services.AddScoped<ICurrencyService>(sp => sp.GetRequiredService<CurrencyService>());
builder.Services.AddScoped<IReservationService>(sp => sp.GetRequiredService<BelmeLix.Application.Services.ReservationService>());
builder.Services.AddScoped<ReservationStatusService>();
// CrudApi takes its operations in the order list, get by id, create, update, delete, passed as
// method groups of the resolved service.
builder.Services.AddScoped<ICrudApi<InsuranceCompanyViewModel, int>>(sp =>
{
    var s = sp.GetRequiredService<InsuranceCompanyService>();
    return new CrudApi<InsuranceCompanyViewModel, int>(s.GetInsuranceCompaniesAsync, s.GetInsuranceCompanyByIdAsync, s.CreateInsuranceCompanyAsync, s.UpdateInsuranceCompanyAsync, s.DeleteInsuranceCompanyAsync);
});
builder.Services.AddScoped<ICrudApi<MealPlanViewModel, int>>(sp =>
{
    var r = sp.GetRequiredService<IMealPlanRepository>();
    return new CrudApi<MealPlanViewModel, int>(r.GetMealPlansAsync, r.GetMealPlanByIdAsync, r.CreateMealPlanAsync, r.UpdateMealPlanAsync, r.DeleteMealPlanAsync);
});
builder.Services.AddScoped<ICrudApi<PaymentMethodViewModel, int>>(sp =>
{
    var r = sp.GetRequiredService<IPaymentMethodRepository>();
    return new CrudApi<PaymentMethodViewModel, int>(r.GetAllPaymentMethodsAsync, r.GetPaymentMethodByIdAsync, r.CreatePaymentMethodAsync, r.UpdatePaymentMethodAsync, r.DeletePaymentMethodAsync);
});
builder.Services.AddScoped<ICrudApi<ReservationStatusViewModel, int>>(sp =>
{
    var s = sp.GetRequiredService<ReservationStatusService>();
    return new CrudApi<ReservationStatusViewModel, int>(s.GetReservationStatusesAsync, s.GetReservationStatusByIdAsync, s.CreateReservationStatusAsync, s.UpdateReservationStatusAsync, s.DeleteReservationStatusAsync);
});
// Role keys are strings, matching IdentityRole ids.
builder.Services.AddScoped<ICrudApi<RoleViewModel, string>>(sp =>
{
    var s = sp.GetRequiredService<AccountService>();
    return new CrudApi<RoleViewModel, string>(s.GetRolesAsync, s.GetRoleByIdAsync, s.CreateRoleAsync, s.UpdateRoleAsync, s.DeleteRoleAsync);
});

var app = builder.Build();

// Scoped services such as the context and the Identity managers need a scope outside a request; an
// exception while seeding stops startup.
using (var scope = app.Services.CreateScope())
    await DbSeeder.SeedAsync(scope.ServiceProvider);

// createScopeForErrors runs the error page in a fresh service scope.
if (!app.Environment.IsDevelopment())
    app.UseExceptionHandler("/Error", createScopeForErrors: true);

// Bootstrap and Bootstrap Icons come from the npm packages (package.json) that the build installs.
foreach (var (path, folder) in new[] { ("/lib/bootstrap", "bootstrap/dist"), ("/lib/bootstrap-icons", "bootstrap-icons/font") })
    app.UseStaticFiles(new StaticFileOptions { RequestPath = path, FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "node_modules", folder)) });
// Authentication must run before authorization so the user is known when policies are checked, and
// UseAntiforgery comes after both.
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();

// Maps endpoints for the app's static web assets.
app.MapStaticAssets();

app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

// Blocks until the host shuts down.
app.Run();

public partial class Program;
