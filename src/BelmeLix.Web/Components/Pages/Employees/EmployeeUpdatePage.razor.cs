/*
 * Edit page for one employee, limited to the Admin and Manager roles, that first loads the role,
 * currency and insurer lists and then the employee named by the route.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Employees
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin, Manager")]
    [Microsoft.AspNetCore.Components.Route("/upravit-zamestnance/{Id}")]
    public partial class EmployeeUpdatePage: Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Bound from the URL segment with no route constraint, so any non-empty text reaches the
        /// employee query unchanged.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public string Id { get; set; }

        protected override async Task OnInitializedAsync()
        {
            roles = await AccountService.GetRolesAsync();
            currencies = await CurrencyService.GetCurrenciesAsync();
            insuranceCompanies = await InsuranceCompanyService.GetInsuranceCompaniesAsync();
            employee = Mapper.Map<EmployeeFormViewModel>(await EmployeeService.GetEmployeeByIdAsync(Id));
        }
    }
}
