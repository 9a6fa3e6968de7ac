/*
 * Keeps the current base-relative path and the user name for the top bar markup; the path is set
 * at initialization and refreshed on each LocationChanged event, and the name comes from
 * GetUserNameQuery.
 */
using BelmeLix.Application.Common.Navigation;
using BelmeLix.Application.Features.Authentication.Queries;
using MediatR;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace BelmeLix.Web.Components.Pages.Account;

[TopBar.__PrivateComponentRenderMode]
public partial class TopBar : ComponentBase
{
    private string _currentUrl = string.Empty;
    /// <summary>
    /// Stays null until GetUserNameQuery returns, so early renders may see no name.
    /// </summary>
    private string? _userName;

    /// <summary>
    /// A record to hold information about a navigation link item in the TopBar menu.
    /// </summary>
    public record RouteItem(string Label, string Url);

    protected override async Task OnInitializedAsync()
    {
        _currentUrl = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
        NavigationManager.LocationChanged += OnLocationChanged!;

        _userName = await Mediator.Send(new GetUserNameQuery());
    }

    private void OnLocationChanged(object sender, LocationChangedEventArgs e)
    {
        _currentUrl = NavigationManager.ToBaseRelativePath(e.Location);
        // Needed because LocationChanged is not a UI event, so Blazor would not re-render on its
        // own.
        StateHasChanged();
    }

    private sealed class __PrivateComponentRenderModeAttribute : RenderModeAttribute
    {
        public override IComponentRenderMode Mode => null;
    }
}
