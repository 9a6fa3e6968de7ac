/*
 * Keeps per-employee task notes. The read returns one employee's tasks, oldest first. Create ties
 * the new task to the given employee and writes back the Id and creation time. Update changes only
 * the title and completion flag, and both update and delete look the task up by its id.
 */
using BelmeLix.Application.ViewModels.Task;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>An employee's own to-do notes.</summary>
public class TaskService(BelmeLixDbContext context)
{
    /// <summary>
    /// ThenBy(Id) keeps the order stable when two tasks share the same CreatedAt.
    /// </summary>
    public Task<List<TaskViewModel>> GetTasksForEmployeeAsync(string employeeId) =>
        context.EmployeeTasks.Where(t => t.EmployeeId == employeeId).OrderBy(t => t.CreatedAt).ThenBy(t => t.Id)
            .Select(t => new TaskViewModel { Id = t.Id, Title = t.Title, IsCompleted = t.IsCompleted, CreatedAt = t.CreatedAt })
            .ToListAsync();

    /// <summary>Saves the task for the employee and writes its new Id back into the model.</summary>
    public async Task CreateTask(TaskViewModel model, string employeeId)
    {
        // CreatedAt comes from the server clock; any CreatedAt in the model is ignored.
        var task = new EmployeeTask { Title = model.Title, IsCompleted = model.IsCompleted, CreatedAt = DateTime.Now, EmployeeId = employeeId };
        context.EmployeeTasks.Add(task);
        await context.SaveChangesAsync();
        // Writes back the database-generated Id and the stored timestamp so the caller can show
        // the saved task.
        model.Id = task.Id;
        model.CreatedAt = task.CreatedAt;
    }

    public async Task UpdateTask(TaskViewModel model)
    {
        // An unknown id leaves everything unchanged. CreatedAt and EmployeeId are never rewritten.
        var task = await context.EmployeeTasks.SingleOrDefaultAsync(t => t.Id == model.Id);
        if (task == null)
            return;
        task.Title = model.Title;
        task.IsCompleted = model.IsCompleted;
        await context.SaveChangesAsync();
    }

    public async Task DeleteTask(int id)
    {
        // An unknown id is ignored without error.
        var task = await context.EmployeeTasks.SingleOrDefaultAsync(t => t.Id == id);
        if (task == null)
            return;
        context.EmployeeTasks.Remove(task);
        await context.SaveChangesAsync();
    }
}
