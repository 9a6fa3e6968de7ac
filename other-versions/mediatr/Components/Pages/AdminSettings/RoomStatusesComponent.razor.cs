/*
 * Fetches all room statuses from the admin settings service once, on first initialization, and
 * keeps them in roomStatuses for the rest of the component.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using BelmeLix.Contracts.MealPlanLegacy.Responses;
using BelmeLix.Contracts.RoomStatusLegacy.Requests;
using BelmeLix.Contracts.RoomStatusLegacy.Responses;
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using BelmeLix.Contracts.Common.Interfaces.RoomStatus;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class RoomStatusesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Runs only during initialization, so room statuses created or changed elsewhere
            // appear only after the component is recreated.
            roomStatuses = await _adminSettingsService.GetAllRoomStatusesAsync();
        }
    }
}
