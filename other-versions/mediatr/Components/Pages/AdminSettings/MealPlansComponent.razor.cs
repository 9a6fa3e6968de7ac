/*
 * Retrieves all meal plans from the admin settings service once, when this settings component is
 * first initialized.
 */
using BelmeLix.Application.ViewModels.AdminSettings;
using BelmeLix.Contracts.MealPlanLegacy.Requests;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class MealPlansComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // The list stays as loaded until the component is created again.
            mealPlans = await _adminSettingsService.GetAllMealPlansAsync();
        }
    }
}
