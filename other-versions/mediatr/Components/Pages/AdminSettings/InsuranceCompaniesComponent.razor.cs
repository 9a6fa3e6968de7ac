/*
 * Loads insurance companies for the admin settings panel a single time, when the component is
 * first initialized.
 */
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using BelmeLix.Contracts.InsuranceCompanyLegacy.Responses;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class InsuranceCompaniesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Runs only on initialization, so the list does not refresh on later renders.
            insuranceCompanies = await _adminSettingsService.GetAllInsuranceCompaniesAsync();
        }
    }
}
