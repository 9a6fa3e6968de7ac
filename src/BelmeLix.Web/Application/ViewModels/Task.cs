/*
 * Holds an employee task's id, title, completion flag and creation time for display.
 */
namespace BelmeLix.Application.ViewModels.Task;

public class TaskViewModel
{
    public int Id { get; set; }
    public string Title { get; set; } = "";
    public bool IsCompleted { get; set; }
    public DateTime CreatedAt { get; set; }
}
