/*
 * Defines the room list page, routed at /pokoje and marked to require authorization, with no
 * members of its own.
 */
using System.Runtime.CompilerServices;
using BelmeLix.Application.Queries.Rooms;
using BelmeLix.Web.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Rooms
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/pokoje")]
    public class RoomPage : ComponentBase
    {
    }
}
