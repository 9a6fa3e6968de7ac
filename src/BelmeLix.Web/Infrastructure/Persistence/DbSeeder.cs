/*
 * Seeds a fresh database with sample data in three saves, and does nothing when the database
 * already exists. The first save writes lookups so that their generated Ids exist. The second
 * writes rooms, customers, reservations, invoices, a payment and reviews, linked through
 * navigation properties so that EF fills the keys. Employees then go through UserManager, which
 * writes them itself, and a last save adds tasks that point at the admin's Id. Reordering these
 * steps breaks the references that later steps read from earlier ones.
 */
using BelmeLix.Application.DTO.Enums;
using BelmeLix.Domain.Entities;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Persistence;

/// <summary>Creates the database file on first start and fills every list with a little data.</summary>
public static class DbSeeder
{
    public const string AdminEmail = "admin@demo.example";
    public const string AdminPassword = "DEMO_PASSWORD";
    /// <summary>
    /// Role names created on first start; the seeded users are given Admin and Receptionist.
    /// </summary>
    public static readonly string[] Roles = ["Admin", "Manager", "Receptionist", "Accountant"];

    public static async Task SeedAsync(IServiceProvider services)
    {
        var context = services.GetRequiredService<BelmeLixDbContext>();
        // EnsureCreatedAsync builds the schema from the model, not from migrations, and returns
        // true only when it created the database. An existing database is left as it is, even if
        // the model has since changed.
        if (!await context.Database.EnsureCreatedAsync())
            return;

        var roleManager = services.GetRequiredService<RoleManager<IdentityRole>>();
        foreach (var role in Roles)
            await roleManager.CreateAsync(new IdentityRole(role));

        var insurance = new[]
        {
            new InsuranceCompany { Title = "Všeobecná zdravotní pojišťovna", Description = "111" },
            new InsuranceCompany { Title = "Oborová zdravotní pojišťovna", Description = "207" },
        };
        context.InsuranceCompanies.AddRange(insurance);
        // CZK with Rate 1 is the currency of every seeded room and reservation.
        var czk = new Currency { Code = "CZK", Name = "Česká koruna", Symbol = "Kč", Rate = 1 };
        var eur = new Currency { Code = "EUR", Name = "Euro", Symbol = "€", Rate = 25.2m };
        context.Currencies.AddRange(czk, eur);
        var single = new RoomType { Name = "Jednolůžkový" };
        var twin = new RoomType { Name = "Dvoulůžkový" };
        var suite = new RoomType { Name = "Apartmá" };
        context.RoomTypes.AddRange(single, twin, suite);
        var free = new RoomStatus { Name = "Volný" };
        // Only the first status is kept in a variable; every seeded room starts with it.
        context.RoomStatuses.AddRange(free, new RoomStatus { Name = "Obsazený" }, new RoomStatus { Name = "V údržbě" });
        var wifi = new Amenity { Name = "Wi-Fi", Icon = "bi-wifi" };
        var tv = new Amenity { Name = "Televize", Icon = "bi-tv" };
        var bath = new Amenity { Name = "Vana", Icon = "bi-droplet" };
        context.Amenities.AddRange(wifi, tv, bath);
        var breakfast = new Service { Name = "Snídaně", Price = 250, Description = "Bufetová snídaně", IsPerNight = true, IsPerPerson = true };
        var parking = new Service { Name = "Parkování", Price = 150, Description = "Místo v garáži", IsPerNight = true };
        // Breakfast counts per night and per person, parking per night, and the transfer once.
        context.Services.AddRange(breakfast, parking, new Service { Name = "Transfer z letiště", Price = 900, IsOneTime = true });
        // Ids 1 and 2 are the ones ReservationService names as confirmed and canceled.
        var confirmed = new ReservationStatus { Name = "Potvrzená" };
        context.ReservationStatuses.AddRange(confirmed, new ReservationStatus { Name = "Zrušená" }, new ReservationStatus { Name = "Dokončená" });
        context.MealPlans.AddRange(
            new MealPlan { Title = "Bez stravy", Description = "Pouze ubytování", DailyPrice = 0 },
            new MealPlan { Title = "Polopenze", Description = "Snídaně a večeře", DailyPrice = 600 });
        var cash = new PaymentMethod { Title = "Hotovost", Description = "Platba na recepci", IsActive = true };
        var transfer = new PaymentMethod { Title = "Bankovní převod", Description = "Převodem na účet", IsActive = true };
        context.PaymentMethods.AddRange(cash, transfer, new PaymentMethod { Title = "Karta", Description = "Platební karta", IsActive = true });
        // Assigns the database Ids, which the employees below read from insurance[0] and
        // insurance[1].
        await context.SaveChangesAsync();

        // Rooms take lookups as object references, and the listed amenities become rows of the
        // RoomAmenities join table.
        var rooms = new[]
        {
            new Room { RoomNumber = "101", RoomType = single, RoomStatus = free, Currency = czk, Price = 1200, MaxAdults = 1, MaxChildren = 0, Description = "Tichý pokoj do dvora", Amenities = [wifi] },
            new Room { RoomNumber = "102", RoomType = twin, RoomStatus = free, Currency = czk, Price = 1900, MaxAdults = 2, MaxChildren = 1, Description = "Pokoj s výhledem", Amenities = [wifi, tv] },
            new Room { RoomNumber = "201", RoomType = suite, RoomStatus = free, Currency = czk, Price = 3500, MaxAdults = 4, MaxChildren = 2, Description = "Apartmá s kuchyňkou", Amenities = [wifi, tv, bath] },
        };
        context.Rooms.AddRange(rooms);
        var customers = new[]
        {
            NewCustomer("Jan", "Novák", "jan.novak@example.com", "Praha"),
            NewCustomer("Eva", "Svobodová", "eva.svobodova@example.com", "Brno"),
            NewCustomer("Petr", "Dvořák", "petr.dvorak@example.com", "Ostrava"),
        };
        context.Customers.AddRange(customers);
        // Dates are relative to today at midnight: the first stay began three days ago and ends
        // tomorrow, and the other two lie ahead.
        var today = DateTime.Today;
        var reservations = new[]
        {
            NewReservation(customers[0], rooms[1], today.AddDays(-3), today.AddDays(1), confirmed, czk),
            NewReservation(customers[1], rooms[0], today.AddDays(2), today.AddDays(5), confirmed, czk),
            NewReservation(customers[2], rooms[2], today.AddDays(7), today.AddDays(10), confirmed, czk),
        };
        reservations[0].Guests.Add(customers[0]);
        // Four breakfasts for four nights and one guest, each priced at the service's 250; service
        // lines are not part of TotalPrice.
        reservations[0].Services.Add(new ReservationService { Service = breakfast, Quantity = 4, UnitPrice = breakfast.Price });
        reservations[1].Services.Add(new ReservationService { Service = parking, Quantity = 3, UnitPrice = parking.Price, Note = "Modrá Škoda" });
        context.Reservations.AddRange(reservations);

        // The paid invoice has one line of 7600 and the open one a line of 3600; only the first
        // gets a payment.
        var paid = NewInvoice("2026001", reservations[0], InvoiceStatus.Paid);
        var open = NewInvoice("2026002", reservations[1], InvoiceStatus.Created);
        context.Invoices.AddRange(paid, open);
        // Amount and the single item both equal the paid invoice's line sum, so the payment
        // settles exactly that invoice.
        context.Payments.Add(new Payment
        {
            Date = today.AddDays(-2), Reservation = reservations[0], Amount = paid.InvoiceDetails!.Sum(d => d.TotalPrice),
            Applied = true, PaymentMethod = cash, Description = "Platba za pobyt",
            Items = [new PaymentItem { Invoice = paid, Amount = paid.InvoiceDetails!.Sum(d => d.TotalPrice) }]
        });
        context.Reviews.AddRange(
            new Review { Customer = customers[0], Room = rooms[1], Rating = 5, Comment = "Krásný pokoj a milý personál.", CreatedAt = today.AddDays(-10) },
            new Review { Customer = customers[1], Room = rooms[0], Rating = 4, Comment = "Čisto, jen trochu hlučno.", CreatedAt = today.AddDays(-5) });
        await context.SaveChangesAsync();

        // UserManager saves through the Identity store on its own, so these users need no call to
        // context.SaveChangesAsync.
        var userManager = services.GetRequiredService<UserManager<Employee>>();
        var admin = new Employee
        {
            UserName = AdminEmail, Email = AdminEmail, EmailConfirmed = true, FirstName = "Admin", LastName = "Demo",
            JobTitle = "Administrátor", StartDate = today.AddYears(-2), IsEmployed = true, Salary = 50000,
            InsuranceCompanyId = insurance[0].Id, City = "Praha", Country = "Česko"
        };
        // IdentityUser assigns a GUID string Id in its constructor, so admin.Id is already set for
        // the tasks below.
        await userManager.CreateAsync(admin, AdminPassword);
        await userManager.AddToRoleAsync(admin, "Admin");
        var receptionist = new Employee
        {
            UserName = "recepce@demo.example", Email = "recepce@demo.example", EmailConfirmed = true, FirstName = "Marie",
            LastName = "Veselá", JobTitle = "Recepční", StartDate = today.AddMonths(-8), IsEmployed = true, Salary = 32000,
            InsuranceCompanyId = insurance[1].Id, City = "Praha", Country = "Česko"
        };
        await userManager.CreateAsync(receptionist, AdminPassword);
        await userManager.AddToRoleAsync(receptionist, "Receptionist");
        // The tasks point at admin.Id, which exists in the database only if creating the admin
        // succeeded.
        context.EmployeeTasks.AddRange(
            new EmployeeTask { Title = "Zkontrolovat rezervace na víkend", EmployeeId = admin.Id, CreatedAt = today },
            new EmployeeTask { Title = "Objednat ručníky", EmployeeId = admin.Id, CreatedAt = today, IsCompleted = true });
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// DocumentNumber joins the name lengths: Jan Novák gives "ID" + 5 + 3 + "4521" = ID534521.
    /// </summary>
    private static Customer NewCustomer(string firstName, string lastName, string email, string city) => new()
    {
        CreatedAt = DateTime.Now,
        Person = new Person
        {
            FirstName = firstName, LastName = lastName, Email = email, City = city, Country = "Česko", Nationality = "CZ",
            Phone = "+420 600 000 000", DocumentNumber = "ID" + lastName.Length + firstName.Length + "4521",
            DateOfBirth = new DateTime(1985, 5, 12), DateOfIssue = new DateTime(2020, 1, 1), DateOfExpiry = new DateTime(2030, 1, 1),
            Address = "Hlavní 1", PostalCode = "110 00", PlaceOfBirth = city
        }
    };

    /// <summary>
    /// TimeSpan.Days counts whole days, and the seeded dates are midnights, so it gives the exact
    /// number of nights.
    /// </summary>
    private static Reservation NewReservation(Customer customer, Room room, DateTime checkIn, DateTime checkOut,
        ReservationStatus status, Currency currency) => new()
    {
        Customer = customer, Room = room, CheckIn = checkIn, CheckOut = checkOut, CreatedAt = DateTime.Now,
        ReservationStatus = status, Currency = currency, TotalPrice = (checkOut - checkIn).Days * room.Price
    };

    /// <summary>
    /// Dated three days back and due in eleven days, a fourteen-day term. Its single line carries
    /// the whole reservation total with no discount or tax.
    /// </summary>
    private static Invoice NewInvoice(string number, Reservation reservation, InvoiceStatus status) => new()
    {
        InvoiceNumber = number, InvoiceDate = DateTime.Today.AddDays(-3), DueDate = DateTime.Today.AddDays(11), Status = status,
        Reservation = reservation, CreatedBy = "System", CreatedDate = DateTime.Now, Description = "Ubytování",
        InvoiceDetails = [new InvoiceDetail { LinkedDestination = "Ubytování", DestinationPrice = reservation.TotalPrice, TotalPrice = reservation.TotalPrice }]
    };
}
