/*
 * Shows one employee and that employee's tasks, both loaded when the page initializes.
 */
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Task;

namespace BelmeLix.Web.Components.Pages.Employees
{
    [Microsoft.AspNetCore.Components.Route("/zamestnanec/{EmployeeId}")]
    public partial class EmployeeDetailPage: Microsoft.AspNetCore.Components.ComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public string EmployeeId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            employee = await EmployeeService.GetEmployeeByIdAsync(EmployeeId);
            // Tasks are queried by the Id of the loaded employee, not the route value; an unknown
            // id loads no tasks.
            if (employee == null) return;
            tasks = await TaskService.GetTasksForEmployeeAsync(employee.Id);
        }
    }
}
