/*
 * Holds the reservation view models and the reservation form, plus the status and service forms.
 * ReservationViewModel is the list row. DetailReservationViewModel extends it with detail fields
 * and the invoice flags that ReservationService sets after mapping. ReservationFormViewModel
 * carries input into ReservationService's create and update, and checks its dates itself.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels;

/// <summary>
/// The flat name, number and symbol fields are filled by the AutoMapper projection in
/// ReservationService.
/// </summary>
public class ReservationViewModel
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public string? CustomerName { get; set; }
    public int RoomId { get; set; }
    public string? RoomNumber { get; set; }
    public DateTime CheckIn { get; set; }
    public DateTime CheckOut { get; set; }
    public decimal TotalPrice { get; set; }
    public string? CurrencySymbol { get; set; }
    public int ReservationStatusId { get; set; }
    public string? ReservationStatusName { get; set; }
}

public class DetailReservationViewModel : ReservationViewModel
{
    public string? CustomerEmail { get; set; }
    public string? RoomTypeName { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? SpecialRequest { get; set; }
    /// <summary>
    /// Not mapped: ReservationService sets both flags from the invoices that are not canceled or
    /// deleted. IsInvoicePaid is false when there are none.
    /// </summary>
    public bool HasInvoice { get; set; }
    public bool IsInvoicePaid { get; set; }
    public int? MealPlanId { get; set; }
    public int? CurrencyId { get; set; }
    /// <summary>
    /// Nullable, but starts as an empty list.
    /// </summary>
    public List<GuestViewModel>? Guests { get; set; } = [];
    public List<ReservationServiceViewModel>? Services { get; set; } = [];
}

public class GuestViewModel
{
    public int Id { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string? DocumentNumber { get; set; }
    public DateTime DateOfBirth { get; set; }
    public string? Email { get; set; }
}

public class ReservationServiceViewModel
{
    public int ServiceId { get; set; }
    public string? ServiceName { get; set; }
    /// <summary>
    /// FillAsync sets Quantity to the number of nights for per-night services and to 1 otherwise.
    /// Each line costs UnitPrice × Quantity.
    /// </summary>
    public int Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public string? Note { get; set; }
}

public class ReservationStatusViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";
}

public class ServiceViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";

    [Range(0, double.MaxValue, ErrorMessage = "Cena nesmí být záporná.")]
    public decimal Price { get; set; }

    public string? Description { get; set; }
    /// <summary>
    /// FillAsync prices a service by this flag: nights × price when it is set, and the price once
    /// when it is not.
    /// </summary>
    public bool IsPerNight { get; set; }
    public bool IsPerPerson { get; set; }
    public bool IsOneTime { get; set; }
}

/// <summary>The create/edit form of a reservation; CheckOut must come after CheckIn.</summary>
public class ReservationFormViewModel : IValidatableObject
{
    /// <summary>
    /// 0 for a new reservation. On edit, ReservationService uses it to exclude this reservation's
    /// own nights from the clash check.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// The range starts at 1, so the default 0 (nothing chosen) fails validation.
    /// </summary>
    [Range(1, int.MaxValue, ErrorMessage = "Zákazník je povinný.")]
    public int CustomerId { get; set; }

    [Range(1, int.MaxValue, ErrorMessage = "Pokoj je povinný.")]
    public int RoomId { get; set; }

    /// <summary>
    /// Nullable with Required, so an empty field fails instead of becoming DateTime.MinValue.
    /// </summary>
    [Required(ErrorMessage = "Datum příjezdu je povinné.")]
    public DateTime? CheckIn { get; set; }

    [Required(ErrorMessage = "Datum odjezdu je povinné.")]
    public DateTime? CheckOut { get; set; }

    public string? SpecialRequest { get; set; }
    /// <summary>
    /// The default 1 matches ReservationService.ConfirmedStatusId.
    /// </summary>
    public int ReservationStatusId { get; set; } = 1;
    /// <summary>
    /// A null meal plan adds nothing to the price.
    /// </summary>
    public int? MealPlanId { get; set; }
    /// <summary>
    /// When null, ReservationService uses the room's currency.
    /// </summary>
    public int? CurrencyId { get; set; }
    /// <summary>
    /// Ids of the selected services; ids with no matching service are dropped on save.
    /// </summary>
    public List<int> ServiceIds { get; set; } = [];

    /// <summary>
    /// Compares only when both dates are present; a missing date is reported by Required.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) => ValidateDates(CheckIn, CheckOut);

    /// <summary>The rule of every stay's dates: departure comes after arrival.</summary>
    public static IEnumerable<ValidationResult> ValidateDates(DateTime? checkIn, DateTime? checkOut)
    {
        // Only the date part is compared. Arrival and departure on the same day fail, while
        // departure one day later passes. The error is attached to CheckOut.
        if (checkIn.HasValue && checkOut.HasValue && checkOut.Value.Date <= checkIn.Value.Date)
            yield return new ValidationResult("Datum odjezdu musí být po datu příjezdu.", [nameof(CheckOut)]);
    }
}
