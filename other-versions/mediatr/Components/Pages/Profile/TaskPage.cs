/*
 * Lists the tasks assigned to the signed-in user and lets them switch a task's Active flag. On
 * load it resolves the current user, reads their employee record, and fetches all tasks with that
 * employee as assignee. The filter is kept in taskfilter so the same list can be fetched again
 * after each toggle.
 */
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Task;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Profile.TaskPage;

namespace BelmeLix.Web.Components.Pages.Profile;

[Authorize]
[Route("/ukoly")]
public partial class TaskPage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        user = await authService.GetCurrentUser();
        if(user == null) return;

        userViewModel = await employeeUiService.ReadOne(user.Id);

        StateHasChanged();

        taskfilter.Page = 0;
        taskfilter.Size = int.MaxValue;
        // The filter uses the id from the employee record, so that record must exist for the
        // current user.
        taskfilter.AssigneeId = userViewModel.Id;
        tasksCollections = taskUiService.ReadPage(taskfilter).Result.Data;

        StateHasChanged();

        base.OnInitialized();
    }

    private async void ToggleTaskStatus(TaskViewModel task)
    {
        // Active true becomes false; false or null becomes true. The other fields are copied so
        // the update keeps them.
        var updateTask = new UpdateTaskViewModel {
            Name = task.Name,
            Description = task.Description,
            Active = task.Active == true ? false : true,
            EmployeeId = (int)task.Employee?.Id
        };

        // A task without an id cannot be updated, so nothing is sent.
        if(task.Id == null) {
            return;
        }

        var res = await taskUiService.UpdateOne((int)task.Id, updateTask);
        if(res != null) {
            // On success the list is fetched again with the same filter, so it shows the stored
            // state.
            tasksCollections = taskUiService.ReadPage(taskfilter).Result.Data;
            StateHasChanged();

            Snackbar.Add("Stav úkolu byl úspěšně aktualizován.", Severity.Success);
        }
        else {
            StateHasChanged();
            Snackbar.Add("Stav úkolu se nepodařilo aktualizovat.", Severity.Error);
        }
    }
}
