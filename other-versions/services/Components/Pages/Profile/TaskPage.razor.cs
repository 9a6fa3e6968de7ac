/*
 * Loads the signed-in user's tasks once at initialization, using the authenticated name as the
 * lookup key, and exposes two status-filtered views of that list. Completing a task changes its
 * status in place, saves it and re-renders so both views recompute.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Task;

namespace BelmeLix.Web.Components.Pages.Profile;

/// <summary>
/// Code-behind komponenta pro stránku správy úkolů.
/// </summary>
[Authorize]
[Route("/ukoly")]
public partial class TaskPage : ComponentBase
{
    [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] ITaskService TaskService { get; set; } = null!;
    protected List<TaskViewModel> tasks = [];

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        var userIdentity = authState.User;
        tasks = await TaskService.GetAllByUserEmail(userIdentity.Identity!.Name!);
    }

    /// <summary>
    /// Evaluated on each access, so a status change moves a task between views without reloading;
    /// any status other than these three strings puts a task in neither view.
    /// </summary>
    protected IQueryable<TaskViewModel> ActiveTasks => tasks.AsQueryable().Where(task => task.Status is "Nový" or "V procesu");


    protected IQueryable<TaskViewModel> CompletedTasks => tasks.AsQueryable().Where(task => task.Status == "Dokončený");

    public async void CompleteTask(TaskViewModel task)
    {
        // A completed task returns to "V procesu", and any other status becomes "Dokončený"; the
        // list item itself is mutated before saving.
        task.Status = task.Status == "Dokončený" ? "V procesu" : "Dokončený";
        await TaskService.Update(task);
        StateHasChanged();
    }
}
