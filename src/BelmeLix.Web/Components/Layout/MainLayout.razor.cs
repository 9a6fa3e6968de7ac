/*
 * Declares the MainLayout layout component, which inherits the Body parameter from
 * LayoutComponentBase and adds no members.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
namespace BelmeLix.Web.Components.Layout
{
    public partial class MainLayout : LayoutComponentBase
    {
    }
}
