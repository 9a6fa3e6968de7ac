/*
 * On load, for a signed-in user without Staff authority, creates a review with four fixed option
 * scores under that user's id and keeps the result in navigate. Anonymous users and staff stop
 * early and nothing is created.
 */
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Res = BelmeLix.Web.Resources.Components.Pages.Review.ReviewPage;

namespace BelmeLix.Web.Components.Pages.Review;

[Authorize]
[Route("/recenze")]
public partial class ReviewPage : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        var user = await authenticationService.GetCurrentUser();
        if (user == null) {
            return;
        }

        // isStaff is kept in a field after the check, in addition to ending the method early for
        // staff.
        isStaff = authenticationService.HasAuthority(user, BelmeLix.Domain.Entities.Employee.AuthorityEnum.Staff);
        if (isStaff == true) {
            return;
        }

        nav.Options = new Dictionary<int, int>() {
            { 1, 90},  // Purity 90%
            { 2, 60},  // Temperature 60%
            { 3, 70},  // Breakfast 70%
            { 4, 70}   // Internet speed 70%
        };
        // The review is filed under the current user's id.
        nav.EmployeeId = user.Id;

        navigate = await ReviewUiService.CreateOne(nav);
        

        base.OnInitialized();
    }
}
