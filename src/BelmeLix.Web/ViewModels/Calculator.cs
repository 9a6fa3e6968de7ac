using System.ComponentModel.DataAnnotations;
using BelmeLix.Web.ViewModels.Reservation;

namespace BelmeLix.Web.ViewModels.Calculator;

/// <summary>The form of the stay-price calculator: a room and the stay's dates.</summary>
public class CalculatorInputModel : StayDatesModel
{
    [Range(1, int.MaxValue, ErrorMessage = "Vyberte pokoj.")]
    public int RoomId { get; set; }
}
