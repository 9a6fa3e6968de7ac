/*
 * Amenity form and list model; Name is required and Icon is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Amenity;

public class AmenityViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";

    public string? Icon { get; set; }
}
