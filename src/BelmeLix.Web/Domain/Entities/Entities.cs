/*
 * Defines the stored model of a hotel application. Guests are split into Customer and the Person
 * that holds their document data, and employees are Identity users. Rooms have lookup types,
 * statuses, currencies and amenities. Reservations carry guests, booked services and invoices.
 * Invoices hold lines and are settled by payments, and each payment is split into PaymentItems so
 * that one payment can cover several invoices. The classes hold only properties; their keys, join
 * tables and delete rules are set in BelmeLixDbContext.
 */
using BelmeLix.Application.DTO.Enums;
using Microsoft.AspNetCore.Identity;

namespace BelmeLix.Domain.Entities;

/// <summary>Audit columns that the invoice repository stamps.</summary>
public abstract class AuditableEntity
{
    /// <summary>
    /// Of the classes below, only Invoice derives from this, so it is the one entity that takes its
    /// int key together with the audit columns.
    /// </summary>
    public int Id { get; set; }
    public string? CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? LastModifiedDate { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime? DeletedOn { get; set; }
}

/// <summary>
/// Identity-document and contact data. A Customer owns one through PersonId, and the seeder builds
/// each Person inside its Customer so both are inserted together.
/// </summary>
public class Person
{
    public int Id { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public DateTime DateOfBirth { get; set; }
    public string? PlaceOfBirth { get; set; }
    public string? PersonalIdentificationNumber { get; set; }
    public string? DocumentNumber { get; set; }
    /// <summary>
    /// Non-nullable dates: if left unset they hold DateTime.MinValue rather than null.
    /// </summary>
    public DateTime DateOfIssue { get; set; }
    public DateTime DateOfExpiry { get; set; }
    public string? Nationality { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PostalCode { get; set; }
}

public class Customer
{
    public int Id { get; set; }
    public int PersonId { get; set; }
    /// <summary>
    /// null! only quiets the nullable warning; the reference stays null until it is assigned or
    /// loaded by EF, for example with Include.
    /// </summary>
    public Person Person { get; set; } = null!;
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
    /// <summary>
    /// Reservations booked by this customer through Reservation.CustomerId. GuestIn holds the
    /// reservations that list the customer as a guest through the ReservationGuests join table, so
    /// one customer can appear in both.
    /// </summary>
    public List<Reservation> Reservations { get; set; } = [];
    public List<Reservation> GuestIn { get; set; } = [];
}

/// <summary>A signed-in user of the app; the Identity user carries the employee's data.</summary>
public class Employee : IdentityUser
{
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string? PersonalIdentificationNumber { get; set; }
    public string? PlaceOfBirth { get; set; }
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PostalCode { get; set; }
    public string? JobTitle { get; set; }
    public decimal Salary { get; set; }
    public DateTime StartDate { get; set; }
    public bool IsEmployed { get; set; }
    /// <summary>
    /// Nullable link; the seeder fills it with Ids that exist only after its first save.
    /// </summary>
    public int? InsuranceCompanyId { get; set; }
    public InsuranceCompany? InsuranceCompany { get; set; }
    public byte[]? ProfilePicture { get; set; }
    public List<EmployeeTask> Tasks { get; set; } = [];
}

public class EmployeeTask
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public bool IsCompleted { get; set; }
    public DateTime CreatedAt { get; set; }
    /// <summary>
    /// A string, because the IdentityUser key that Employee inherits is a string.
    /// </summary>
    public string EmployeeId { get; set; } = "";
    public Employee? Employee { get; set; }
}

public class InsuranceCompany
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public string? Description { get; set; }
}

public class Currency
{
    public int Id { get; set; }
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string Symbol { get; set; } = "";
    /// <summary>
    /// Seeded data uses CZK as the base with Rate 1 and EUR at 25.2, so a rate reads as CZK per
    /// unit of the currency.
    /// </summary>
    public decimal Rate { get; set; }
}

public class RoomType
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
}

public class RoomStatus
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
}

public class Amenity
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public string? Icon { get; set; }
    public List<Room> Rooms { get; set; } = [];
}

public class Room
{
    public int Id { get; set; }
    public string RoomNumber { get; set; } = "";
    public string? Description { get; set; }
    /// <summary>
    /// The seeder treats this as a nightly price: reservation total = whole nights × Price.
    /// </summary>
    public decimal Price { get; set; }
    public int MaxAdults { get; set; }
    public int MaxChildren { get; set; }
    public bool IsDisable { get; set; }
    public byte[]? Image { get; set; }
    public int RoomTypeId { get; set; }
    public RoomType? RoomType { get; set; }
    public int RoomStatusId { get; set; }
    public RoomStatus? RoomStatus { get; set; }
    public int? CurrencyId { get; set; }
    public Currency? Currency { get; set; }
    public List<Amenity> Amenities { get; set; } = [];
    public List<Reservation> Reservations { get; set; } = [];
}

/// <summary>A bookable extra service (breakfast, parking ...).</summary>
public class Service
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public decimal Price { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Three independent flags rather than one choice: the seeded breakfast sets both IsPerNight
    /// and IsPerPerson, and the airport transfer sets only IsOneTime.
    /// </summary>
    public bool IsPerNight { get; set; }
    public bool IsPerPerson { get; set; }
    public bool IsOneTime { get; set; }
}

public class ReservationStatus
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
}

public class MealPlan
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public string? Description { get; set; }
    public decimal DailyPrice { get; set; }
}

public class Reservation
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public Customer? Customer { get; set; }
    public int RoomId { get; set; }
    public Room? Room { get; set; }
    public DateTime CheckIn { get; set; }
    public DateTime CheckOut { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? SpecialRequest { get; set; }
    /// <summary>
    /// Seeded as nights × room price, e.g. 3 nights in a 1200 room gives 3600; booked services are
    /// not added to it.
    /// </summary>
    public decimal TotalPrice { get; set; }
    /// <summary>
    /// Restrict delete keeps a status row from being removed while reservations use it.
    /// </summary>
    public int ReservationStatusId { get; set; }
    public ReservationStatus? ReservationStatus { get; set; }
    public int? MealPlanId { get; set; }
    public MealPlan? MealPlan { get; set; }
    public int? CurrencyId { get; set; }
    public Currency? Currency { get; set; }
    public List<Customer> Guests { get; set; } = [];
    /// <summary>
    /// These rows cascade-delete with the reservation. ReservationService has no back reference,
    /// only ReservationId.
    /// </summary>
    public List<ReservationService> Services { get; set; } = [];
    public List<Invoice> Invoices { get; set; } = [];
}

public class ReservationService
{
    public int Id { get; set; }
    public int ReservationId { get; set; }
    public int ServiceId { get; set; }
    public Service? Service { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// Copied from the service's Price when booked (the seeder passes breakfast.Price), so the line
    /// keeps its price if the service price changes later.
    /// </summary>
    public decimal UnitPrice { get; set; }
    public string? Note { get; set; }
}

public class Invoice : AuditableEntity
{
    public string InvoiceNumber { get; set; } = "";
    public DateTime InvoiceDate { get; set; }
    public DateTime DueDate { get; set; }
    public InvoiceStatus Status { get; set; }
    public string? Description { get; set; }
    public int? ReservationId { get; set; }
    public Reservation? Reservation { get; set; }
    /// <summary>
    /// Nullable type but initialised to an empty list; the context mapping and the seeder apply !
    /// to it.
    /// </summary>
    public List<InvoiceDetail>? InvoiceDetails { get; set; } = [];
    public List<PaymentItem> PaymentItems { get; set; } = [];
}

/// <summary>One line of an invoice.</summary>
public class InvoiceDetail
{
    public int Id { get; set; }
    public int InvoiceId { get; set; }
    public Invoice? Invoice { get; set; }
    public string LinkedDestination { get; set; } = "";
    public decimal DestinationPrice { get; set; }
    public decimal Discount { get; set; }
    public decimal Tax { get; set; }
    /// <summary>
    /// Tax is a percentage and Discount an amount. InvoiceDetailRepository.LineTotal takes price
    /// 1000, discount 100 and tax 21 to 900 + 189 = 1089.00, rounded to two places.
    /// </summary>
    public decimal TotalPrice { get; set; }
}

public class PaymentMethod
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public string? Description { get; set; }
    public bool IsActive { get; set; }
}

public class Payment
{
    /// <summary>
    /// A Guid key, which EF generates when the payment is added; PaymentItem.PaymentId refers to
    /// it.
    /// </summary>
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public int? ReservationId { get; set; }
    public Reservation? Reservation { get; set; }
    public decimal Amount { get; set; }
    public bool Applied { get; set; }
    public string? Description { get; set; }
    public int PaymentMethodId { get; set; }
    public PaymentMethod? PaymentMethod { get; set; }
    public string? BankAccount { get; set; }
    /// <summary>
    /// Splits Amount across invoices. The seeder makes one item equal to the whole amount, and
    /// nothing here requires the items to add up to Amount.
    /// </summary>
    public List<PaymentItem> Items { get; set; } = [];
}

/// <summary>The part of a payment that settles one invoice.</summary>
public class PaymentItem
{
    /// <summary>
    /// Links one payment to one invoice; deleting either of them removes the item.
    /// </summary>
    public int Id { get; set; }
    public decimal Amount { get; set; }
    public int InvoiceId { get; set; }
    public Invoice? Invoice { get; set; }
    public Guid PaymentId { get; set; }
    public Payment? Payment { get; set; }
}

public class Review
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public Customer? Customer { get; set; }
    public int RoomId { get; set; }
    public Room? Room { get; set; }
    /// <summary>
    /// A plain int: the seeded reviews use 4 and 5, and the entity sets no bounds.
    /// </summary>
    public int Rating { get; set; }
    public string? Comment { get; set; }
    public DateTime CreatedAt { get; set; }
}
