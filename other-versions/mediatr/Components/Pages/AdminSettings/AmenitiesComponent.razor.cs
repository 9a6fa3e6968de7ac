/*
 * Loads the amenity list for an admin settings panel once, when the component first initializes.
 */
using BelmeLix.Contracts.ReservationSourceLegacy;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using BelmeLix.Contracts.RoomLegacy;
using BelmeLix.Contracts.AmenityLegacy.Responses;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class AmenitiesComponent : ComponentBase
    {
        protected override async Task OnInitializedAsync()
        {
            // Not repeated when parameters change later, so the list reflects the service at first
            // render only.
            amenities = await _adminSettingsService.GetAllAmenitiesAsync();
        }
    }
}
