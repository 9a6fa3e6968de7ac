namespace BelmeLix.Application.Models;

/// <summary>The price of a stay in one room: nights × the room's price per night.</summary>
public class StayPrice
{
    public string RoomNumber { get; set; } = "";
    public int Nights { get; set; }
    public decimal PricePerNight { get; set; }
    public decimal Total { get; set; }
    public string? CurrencySymbol { get; set; }
}
