/*
 * Profile page: after resolving the signed-in user, it fills userProfileModel with their first
 * name, last name and email. With no user the model stays unset.
 */
using System.Threading.Tasks;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Profile.ProfilePage;

namespace BelmeLix.Web.Components.Pages.Profile;

[Authorize]
[Route("/muj-profil")]
public partial class UserProfilePage : ComponentBase
{
    /// <summary>
    /// Bound from posted form data. OnInitializedAsync assigns it again whenever a user is found.
    /// </summary>
    [SupplyParameterFromForm]
    public UpdateEmployeeViewModel? userProfileModel { get; set; }

    protected override async Task OnInitializedAsync()
    {
        user = await authenticationService.GetCurrentUser();
        if (user == null) return;

        StateHasChanged();

        // The page renders once, waits 125 ms, and then fills the form model and renders again.
        await Task.Delay(125);

        userProfileModel = new UpdateEmployeeViewModel
        {
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email,
        };

        StateHasChanged();

        base.OnInitialized();
    }
}
