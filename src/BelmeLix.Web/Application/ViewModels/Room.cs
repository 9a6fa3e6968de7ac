/*
 * Room models: a list row, type and status forms, a create/edit form, and a detail view built on
 * the form. RoomService maps the form to the entity and replaces the room's amenities with those
 * selected in AmenityIds.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Room;

public class RoomViewModel
{
    public int Id { get; set; }
    public string RoomNumber { get; set; } = "";
    public string? RoomTypeName { get; set; }
    public string? RoomStatusName { get; set; }
    public decimal Price { get; set; }
    public string? CurrencySymbol { get; set; }
    public int MaxAdults { get; set; }
    public int MaxChildren { get; set; }
    public bool IsDisable { get; set; }
}

public class RoomTypeViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";
}

public class RoomStatusViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";
}

public class RoomFormViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Číslo pokoje je povinné.")]
    public string RoomNumber { get; set; } = "";

    public string? Description { get; set; }

    /// <summary>
    /// The price must not be negative; it is the per-night amount used in stay pricing.
    /// </summary>
    [Range(0, double.MaxValue, ErrorMessage = "Cena nesmí být záporná.")]
    public decimal Price { get; set; }

    /// <summary>
    /// Adults range from 1 to 20 and children from 0 to 20.
    /// </summary>
    [Range(1, 20, ErrorMessage = "Počet dospělých musí být 1 až 20.")]
    public int MaxAdults { get; set; } = 1;

    [Range(0, 20, ErrorMessage = "Počet dětí musí být 0 až 20.")]
    public int MaxChildren { get; set; }

    public bool IsDisable { get; set; }
    public byte[]? Image { get; set; }

    /// <summary>
    /// Both ranges start at 1, so an unselected type or status (0) fails.
    /// </summary>
    [Range(1, int.MaxValue, ErrorMessage = "Typ pokoje je povinný.")]
    public int RoomTypeId { get; set; }

    [Range(1, int.MaxValue, ErrorMessage = "Status pokoje je povinný.")]
    public int RoomStatusId { get; set; }

    /// <summary>
    /// Nullable, so a room may be saved without a currency.
    /// </summary>
    public int? CurrencyId { get; set; }
    /// <summary>
    /// On save, RoomService replaces the room's amenities with exactly these ids and drops unknown
    /// ones.
    /// </summary>
    public List<int> AmenityIds { get; set; } = [];
}

/// <summary>
/// Extends the form with names for display; AmenityNames holds names, not ids.
/// </summary>
public class DetailRoomViewModel : RoomFormViewModel
{
    public string? RoomTypeName { get; set; }
    public string? RoomStatusName { get; set; }
    public string? CurrencySymbol { get; set; }
    public List<string> AmenityNames { get; set; } = [];
}
