using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.ViewModels;

namespace BelmeLix.Web.ViewModels.Reservation;

/// <summary>Arrival and departure dates of a stay; departure must come after arrival.</summary>
public class StayDatesModel : IValidatableObject
{
    public DateTime CheckIn { get; set; } = DateTime.Today;
    public DateTime CheckOut { get; set; } = DateTime.Today.AddDays(1);

    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext) =>
        ReservationFormViewModel.ValidateDates(CheckIn, CheckOut);
}
