/*
 * Meal plan form and list model; ReservationService adds DailyPrice to the room's nightly price
 * for each night.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.MealPlan;

public class MealPlanViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Title { get; set; } = "";

    public string? Description { get; set; }
    public decimal DailyPrice { get; set; }
}
