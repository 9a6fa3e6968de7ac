/*
 * Declares the Routes component, which adds no members beyond those ComponentBase provides.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace BelmeLix.Web.Components
{
    public partial class Routes : ComponentBase
    {
    }
}
