/*
 * Form model for creating or editing a review: a customer and a room must be picked (ids from 1
 * up), the rating must be 1 to 5 and the comment at most 1000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Web.ViewModels.Review;

/// <summary>The review form of ReviewManagePage (create and edit).</summary>
public class ReviewInputModel
{
    public int Id { get; set; }

    [Range(1, int.MaxValue, ErrorMessage = "Vyberte zákazníka.")]
    public int CustomerId { get; set; }

    [Range(1, int.MaxValue, ErrorMessage = "Vyberte pokoj.")]
    public int RoomId { get; set; }

    [Range(1, 5, ErrorMessage = "Hodnocení musí být 1 až 5.")]
    public int Rating { get; set; } = 5;

    [StringLength(1000, ErrorMessage = "Komentář je příliš dlouhý.")]
    public string? Comment { get; set; }
}
