/*
 * Declares the NavMenu component, which adds no members to ComponentBase, with the routing
 * namespace imported.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
namespace BelmeLix.Web.Components.Layout
{
    public partial class NavMenu : ComponentBase
    {
    }
}
