/*
 * Backs the admin and manager page for creating an employee. It sets the create trail and handles
 * the choice of a profile picture. The chosen file is uploaded, any picture uploaded earlier in
 * the same form is deleted, and the new file id is stored on the view model.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.ApplicationState;
using BelmeLix.Application.Features.Employees.Commands.CreateEmployee;
using BelmeLix.Application.Models.Files.Commands;
using BelmeLix.Application.Models.Files.Commands.UploadFile;
using BelmeLix.Application.ViewModels.Employee;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Employees;

[Authorize(Roles = "Admin, Manager")]
[Route("/vytvorit-zamestnance")]
public partial class EmployeeCreatePage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Employee,
            Routes.EmployeeCreate
        };
        await base.OnInitializedAsync();
    }

    private async Task OnProfilePictureSelected(InputFileChangeEventArgs e)
    {
        // GlobalLoading is a flag rather than a count, so each return path below sets it back to
        // false.
        GlobalLoading = true;

        if (e.File.Size > Constants.MaxAllowedFileSize)
        {
            GlobalLoading = false;
            return;
        }

        var request = new UploadFileCommand
        {
            File = e.File,
            Type = FileType.ProfileImage
        };

        var response = await Mediator.Send(request);
        if (!response.IsSucceeded)
        {
            GlobalLoading = false;
            return;
        }

        // The old picture is deleted only after the upload succeeds, so a failed upload keeps the
        // current picture; choosing twice leaves only the latest file.
        if (viewModel.ProfileImageId is not null)
        {
            var deleteRequest = new DeleteFileCommand
            {
                FileId = (Guid)viewModel.ProfileImageId,
                Type = FileType.ProfileImage
            };

            await Mediator.Send(deleteRequest);
        }

        viewModel.ProfileImageId = response.Value;

        GlobalLoading = false;
        // StateHasChanged asks for a re-render so the new image id shows.
        StateHasChanged();
    }
}
