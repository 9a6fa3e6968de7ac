/*
 * Lists employees: on initialization it sends one query and stores the returned employees for the
 * page to show.
 */
using BelmeLix.Application.ViewModels.Employee;

namespace BelmeLix.Web.Components.Pages.Employees
{
    [Microsoft.AspNetCore.Components.Route("/zamestnanci")]
    public partial class EmployeePage : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            employees = await EmployeeService.GetEmployeesAsync();
        }
    }
}
