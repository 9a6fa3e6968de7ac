/*
 * Defines a room detail page that is marked to require authorization and is routed by an integer
 * room id.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;

namespace BelmeLix.Web.Components.Pages.Rooms
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/pokoj/{roomId:int}")]
    public partial class RoomDetailPage : ComponentBase
    {
        /// <summary>
        /// Filled from the route, so /pokoj/12 gives 12, and a non-integer segment does not match
        /// this route.
        /// </summary>
        [Parameter]
        public int roomId { get; set; }
    }
}
