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
