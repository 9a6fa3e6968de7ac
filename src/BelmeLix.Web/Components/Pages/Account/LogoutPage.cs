/*
 * Route component with no markup that awaits AccountService.LogoutAsync on initialization and then
 * does a full-page navigation to /login.
 */
using BelmeLix.Application.Services;
using Microsoft.AspNetCore.Components;


namespace BelmeLix.Web.Components.Pages.Account
{
    [Route("/logout")]
    public class LogoutPage : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private AccountService AccountService { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            await AccountService.LogoutAsync();
            // forceLoad makes the browser request /login anew instead of doing an in-app route
            // change.
            NavigationManager.NavigateTo("/login", forceLoad: true);
        }
    }
}
