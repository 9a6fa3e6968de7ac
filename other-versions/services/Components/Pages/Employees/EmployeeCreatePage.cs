/*
 * Employee creation page, open only to the Admin and Manager roles, that loads insurers, roles and
 * currencies as choice lists when it initializes.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.InsuranceCompany;
using BelmeLix.Application.ViewModels.Role;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Employees
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Admin, Manager")]
    [Microsoft.AspNetCore.Components.Route("/vytvorit-zamestnance")]
    public partial class EmployeeCreatePage: Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // The three lookups are awaited one after another, and each finishes before the next
            // query is sent.
            insuranceCompanies = await mediator.Send(new GetAllInsuranceCompaniesQuery());
            roles = await mediator.Send(new GetAllRolesQuery());
            currencies = await mediator.Send(new GetAllCurrenciesQuery());
        }
    }
}
