/*
 * Loads every payment method from the admin settings service once, at first initialization of this
 * component.
 */
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using BelmeLix.Contracts.PaymentMethodLegacy.Responses;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class PaymentMethodsComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Not re-run on parameter changes; the list is refreshed only by creating the
            // component again.
            paymentMethods = await _adminSettingsService.GetAllPaymentMethodsAsync();
        }
    }
}
