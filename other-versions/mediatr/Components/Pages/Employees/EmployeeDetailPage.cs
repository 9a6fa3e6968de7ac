/*
 * Shows one employee and their tasks. Initialization loads the employee by route id, collects
 * tasks through two queries, and then sets the detail trail whether or not the lookup succeeded.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.Features.Employees.Queries.GetEmployeeById;
using BelmeLix.Application.Features.Tasks.Queries.GetTasksByEmployeeId;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Task;
using Microsoft.AspNetCore.Components;
using Task = System.Threading.Tasks.Task;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Employees;

[Authorize]
[Route("/zamestnanec/{EmployeeId}")]
public partial class EmployeeDetailPage : ComponentBase
{
    /// <summary>
    /// Holds the id returned by the lookup, which the task queries use instead of the raw route
    /// value.
    /// </summary>
    private string? _employeeId;
    [Parameter] public string EmployeeId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Here base initialization runs first, while the other pages await it last.
        await base.OnInitializedAsync();
        GlobalLoading = true;
        
        await LoadEmployeeData();

        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Employee,
            string.Format(Routes.EmployeeDetail, EmployeeId)
        };
        
        GlobalLoading = false;
    }

    private async Task LoadEmployeeData()
    {
        var request = new GetEmployeeByIdRequest
        {
            EmployeeId = EmployeeId
        };
        
        var response = await Mediator.Send(request);
        // After a failed lookup no task query is made and _employeeId keeps its earlier value.
        if (!response.IsSucceeded)
            return;
        
        _employeeId = response.Value.Id;
    
        var taskRequest = new GetTasksByEmployeeIdRequest
        {
            EmployeeId = _employeeId,
            AllTasks = false
        };
        
        var tasks = await Mediator.Send(taskRequest);
        
        tasksList = new List<TaskViewModel>();
        foreach (var task in tasks.Value)
        {
            tasksList.Add(task);
        }
        
        // The second query asks for all tasks, and merging it after the first list adds only
        // entries not already there.
        var taskRequest2 = new GetTasksByEmployeeIdRequest
        {
            EmployeeId = _employeeId,
            AllTasks = true
        };
        
        var tasks2 = await Mediator.Send(taskRequest2);
        
        foreach (var task in tasks2.Value)
        {
            // Contains uses TaskViewModel's equality, so unless that type overrides Equals, two
            // separate instances of the same task count as different.
            if (!tasksList.Contains(task))
                tasksList.Add(task);
        }
    }
}
