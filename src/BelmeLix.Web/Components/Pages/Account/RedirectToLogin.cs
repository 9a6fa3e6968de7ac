/*
 * Component with no markup that sends the browser to /login with a full page load as soon as it
 * initializes.
 */
using Microsoft.AspNetCore.Components;
namespace BelmeLix.Web.Components.Pages.Account
{
  public class RedirectToLogin : ComponentBase
  {
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    protected override void OnInitialized()
    {
      NavigationManager.NavigateTo("/login", forceLoad: true);
    }
  }
}
