using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components;

/// <summary>
/// Interactive server rendering for the pages that name it ([RenderModeInteractiveServer]).
/// </summary>
public sealed class RenderModeInteractiveServerAttribute : RenderModeAttribute
{
    public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
}
