/*
 * Fills currencies from the admin settings service once, during first initialization of this
 * settings panel.
 */
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using BelmeLix.Contracts.CurrencyLegacy.Responses;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class CurrenciesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Later parameter updates do not trigger a reload of the list.
            currencies = await _adminSettingsService.GetAllCurrenciesAsync();
        }
    }
}
