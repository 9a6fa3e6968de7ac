/*
 * Lists employees to any signed-in user, while creating and editing employees is limited to Admin
 * and Manager. Initialization raises SignificantLoading, checks HandleBreadcrumbRequest and sets
 * the trail Home, Employee.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.Features.Employees.Commands.DeleteEmployeeById;
using BelmeLix.Application.Features.Employees.Queries.GetEmployees;
using BelmeLix.Application.Helpers;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Components;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Employees;

[Authorize]
[Route("/zamestnanci")]
public partial class EmployeePage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        SignificantLoading++;
        
        bool result = await HandleBreadcrumbRequest();
        if (!result)
            return;
        
        BreadcrumbHandler.Paths = new List<string>()
        { 
            Routes.Home, 
            Routes.Employee
        };
        
        SignificantLoading--;
    }
}
