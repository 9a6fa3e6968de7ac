/*
 * Declares an empty _Imports component, and the static using lets RenderMode members be named
 * unqualified.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
namespace BelmeLix.Web.Components
{
    public class _Imports : ComponentBase
    {
    }
}
