/*
 * Fills reservationStatuses from the admin settings service once, when the component first
 * initializes. The list is later rendered and edited by the rest of the component.
 */
using BelmeLix.Contracts.MealPlanLegacy.Requests;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using BelmeLix.Contracts.ReservationStatusLegacy.Responses;
using BelmeLix.Contracts.ReservationStatusLegacy.Requests;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class ReservationStatusesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Only initialization triggers this fetch, so statuses added elsewhere show up only
            // after the component is recreated.
            reservationStatuses = await _adminSettingsService.GetAllReservationStatusesAsync();
        }
    }
}
