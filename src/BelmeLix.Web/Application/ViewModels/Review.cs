/*
 * Review row for the list and detail views, filled by ReviewService's projection with the customer
 * name and room number.
 */
namespace BelmeLix.Application.ViewModels.Review;

public class ReviewViewModel
{
    public int Id { get; set; }
    public int CustomerId { get; set; }
    public string? CustomerName { get; set; }
    public int RoomId { get; set; }
    public string? RoomNumber { get; set; }
    public int Rating { get; set; }
    public string? Comment { get; set; }
    public DateTime CreatedAt { get; set; }
}
