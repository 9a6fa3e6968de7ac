/*
 * Fetches the employee matching the signed-in user's name and copies its fields into a form model
 * that is bound to the posted form through SupplyParameterFromForm. Saving sends that model to the
 * employee service and re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Employee;

namespace BelmeLix.Web.Components.Pages.Profile;

/// <summary>
/// Stránka pro správu uživatelského profilu.
/// </summary>
[Route("/muj-profil")]
public partial class UserProfilePage : ComponentBase
{
    [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] IEmployeeService EmployeeService { get; set; } = null!;

    [SupplyParameterFromForm] public UpdateEmployeeViewModel userProfileModel { get; set; } = new();

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        var userIdentity = authState.User;
        var user = await EmployeeService.GetByUserEmail(userIdentity.Identity!.Name!);
        // A new model is built from the loaded employee, so only these six fields reach the
        // update.
        userProfileModel = new UpdateEmployeeViewModel
        {
            Id = user.Id,
            Firstname = user.Firstname,
            Lastname = user.Lastname,
            Email = user.Email,
            Active = user.Active,
            BirthDate = user.BirthDate,
        };
    }

    public async Task SaveUserProfile()
    {
        // Id is 0 only while the model is still the default instance, so a save before
        // initialization has filled it sends nothing.
        if (userProfileModel.Id == 0) return;
        await EmployeeService.Update(userProfileModel);

        StateHasChanged();
    }
}
