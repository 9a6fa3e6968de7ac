/*
 * Backs the admin and manager page that edits one employee, chosen by the string id from the
 * route. It looks the employee up first and goes back to the employee list if that fails. On
 * success it sets a four-step trail through the employee's detail, and a new profile picture is
 * uploaded before the old one is deleted.
 */
using Microsoft.AspNetCore.Authorization;
using BelmeLix.Application.ApplicationState;
using BelmeLix.Application.Features.Employees.Queries.GetEmployeeById;
using BelmeLix.Application.Models.Files.Commands;
using BelmeLix.Application.Models.Files.Commands.UploadFile;
using BelmeLix.Application.ViewModels.Employee;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using static BelmeLix.Web.Components.Layout.BelmelixLayout;

namespace BelmeLix.Web.Components.Pages.Employees;

[Authorize(Roles = "Admin, Manager")]
[Route("/upravit-zamestnance/{Id}")]
public partial class EmployeeUpdatePage : ComponentBase
{
    /// <summary>
    /// Passed unchanged as the employee id; the route sets no constraint, so any string reaches the
    /// lookup.
    /// </summary>
    [Parameter] public string Id { get; set; }

    protected override async Task OnInitializedAsync()
    {
        GlobalLoading = true;

        var request = new GetEmployeeByIdRequest
        {
            EmployeeId = Id
        };

        var response = await Mediator.Send(request);

        if (!response.IsSucceeded)
        {
            NavigationManager.NavigateTo(Routes.Employee);
            GlobalLoading = false;
            return;
        }

        BreadcrumbHandler.Paths = new List<string>()
        {
            Routes.Home,
            Routes.Employee,
            string.Format(Routes.EmployeeDetail, Id),
            string.Format(Routes.EmployeeUpdate, Id)
        };
        
        GlobalLoading = false;
    }

    /// <summary>
    /// Unlike the create page, this handler does not set GlobalLoading while the upload runs.
    /// </summary>
    async Task OnProfilePictureSelected(InputFileChangeEventArgs e)
    {
        // A file larger than Constants.MaxAllowedFileSize is dropped without a message; nothing is
        // uploaded and the view model is unchanged.
        if (e.File.Size > Constants.MaxAllowedFileSize)
        {
            return;
        }

        var request = new UploadFileCommand
        {
            File = e.File,
            Type = FileType.ProfileImage
        };
            
        var response = await Mediator.Send(request);
        if(!response.IsSucceeded) return;
                    
        // Deletion runs only after a successful upload, so a failed upload leaves the previous
        // picture id in place.
        if(viewModel.ProfileImageId is not null)
        {
            var deleteRequest = new DeleteFileCommand
            {
                FileId = (Guid)viewModel.ProfileImageId,
                Type = FileType.ProfileImage
            };
                        
            await Mediator.Send(deleteRequest);
        }
                        
        viewModel.ProfileImageId = response.Value;
        StateHasChanged();
    }
}
