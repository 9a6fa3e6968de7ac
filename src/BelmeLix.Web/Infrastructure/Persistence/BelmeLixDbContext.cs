/*
 * Maps the domain entities and the ASP.NET Core Identity tables into one EF Core context, with
 * Employee as the user type; repositories reach it through IDbContext. Each DbSet property calls
 * Set<T>() on every access, so Invoices and Payments also satisfy the interface. OnModelCreating
 * names the relationships EF cannot infer and picks their delete rules. Reservations cascade to
 * their services, invoices and payments, and invoices cascade to their lines and payment items,
 * while lookup rows are restricted.
 */
using BelmeLix.Domain.Common.Interfaces;
using BelmeLix.Domain.Entities;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Persistence;

public class BelmeLixDbContext(DbContextOptions<BelmeLixDbContext> options)
    : IdentityDbContext<Employee>(options), IDbContext
{
    public DbSet<Person> Persons => Set<Person>();
    public DbSet<Customer> Customers => Set<Customer>();
    public DbSet<EmployeeTask> EmployeeTasks => Set<EmployeeTask>();
    public DbSet<InsuranceCompany> InsuranceCompanies => Set<InsuranceCompany>();
    public DbSet<Currency> Currencies => Set<Currency>();
    public DbSet<RoomType> RoomTypes => Set<RoomType>();
    public DbSet<RoomStatus> RoomStatuses => Set<RoomStatus>();
    public DbSet<Amenity> Amenities => Set<Amenity>();
    public DbSet<Room> Rooms => Set<Room>();
    public DbSet<Service> Services => Set<Service>();
    public DbSet<ReservationStatus> ReservationStatuses => Set<ReservationStatus>();
    public DbSet<MealPlan> MealPlans => Set<MealPlan>();
    public DbSet<Reservation> Reservations => Set<Reservation>();
    public DbSet<ReservationService> ReservationServices => Set<ReservationService>();
    public DbSet<Invoice> Invoices => Set<Invoice>();
    public DbSet<InvoiceDetail> InvoiceDetails => Set<InvoiceDetail>();
    public DbSet<PaymentMethod> PaymentMethods => Set<PaymentMethod>();
    public DbSet<Payment> Payments => Set<Payment>();
    public DbSet<PaymentItem> PaymentItems => Set<PaymentItem>();
    public DbSet<Review> Reviews => Set<Review>();

    protected override void OnModelCreating(ModelBuilder builder)
    {
        // Maps the Identity user, role and claim tables; skipping it leaves those entities without
        // keys.
        base.OnModelCreating(builder);

        // Customer has two Reservation collections, so each pairing is named to keep EF from
        // guessing which one CustomerId fills.
        builder.Entity<Reservation>().HasOne(r => r.Customer).WithMany(c => c.Reservations)
            .HasForeignKey(r => r.CustomerId);
        // The join table is a shared-type entity named ReservationGuests with no class of its own.
        builder.Entity<Reservation>().HasMany(r => r.Guests).WithMany(c => c.GuestIn)
            .UsingEntity("ReservationGuests");
        // WithOne() is empty because ReservationService has no navigation back to its reservation.
        builder.Entity<Reservation>().HasMany(r => r.Services).WithOne()
            .HasForeignKey(s => s.ReservationId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<Room>().HasMany(r => r.Amenities).WithMany(a => a.Rooms)
            .UsingEntity("RoomAmenities");
        builder.Entity<Invoice>().HasOne(i => i.Reservation).WithMany(r => r.Invoices)
            .HasForeignKey(i => i.ReservationId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<InvoiceDetail>().HasOne(d => d.Invoice).WithMany(i => i.InvoiceDetails!)
            .HasForeignKey(d => d.InvoiceId).OnDelete(DeleteBehavior.Cascade);
        // Items cascade from both their invoice and their payment. Deleting a reservation reaches
        // them by both paths, since invoices and payments also cascade from it.
        builder.Entity<PaymentItem>().HasOne(p => p.Invoice).WithMany(i => i.PaymentItems)
            .HasForeignKey(p => p.InvoiceId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<PaymentItem>().HasOne(p => p.Payment).WithMany(p => p.Items)
            .HasForeignKey(p => p.PaymentId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<Payment>().HasOne(p => p.Reservation).WithMany()
            .HasForeignKey(p => p.ReservationId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<Review>().HasOne(r => r.Room).WithMany()
            .HasForeignKey(r => r.RoomId).OnDelete(DeleteBehavior.Cascade);
        builder.Entity<Review>().HasOne(r => r.Customer).WithMany()
            .HasForeignKey(r => r.CustomerId).OnDelete(DeleteBehavior.Cascade);
        // Restrict: removing a room type still used by a room fails instead of deleting the rooms.
        builder.Entity<Room>().HasOne(r => r.RoomType).WithMany().OnDelete(DeleteBehavior.Restrict);
        builder.Entity<Room>().HasOne(r => r.RoomStatus).WithMany().OnDelete(DeleteBehavior.Restrict);
        builder.Entity<Reservation>().HasOne(r => r.ReservationStatus).WithMany().OnDelete(DeleteBehavior.Restrict);
        builder.Entity<Payment>().HasOne(p => p.PaymentMethod).WithMany().OnDelete(DeleteBehavior.Restrict);
        builder.Entity<ReservationService>().HasOne(s => s.Service).WithMany().OnDelete(DeleteBehavior.Restrict);
    }
}
