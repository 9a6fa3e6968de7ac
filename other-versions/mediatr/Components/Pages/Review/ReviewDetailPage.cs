/*
 * Shows one review chosen by the route Id: it loads the review, sends the user back to the review
 * list when none is found, and otherwise exposes the review's Options scores to the page.
 */
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Review;

[Authorize]
[Route("/recenze/{Id:int}")]
public partial class ReviewDetailPage : ComponentBase
{
    [Parameter] public int Id { get; set; } // Parameter for id

    protected override async Task OnInitializedAsync()
    {
        // A null result means no review has this id.
        review = await ReviewUiService.ReadOne(Id);

        if (review == null)
        {
            NavigationManager.NavigateTo($"/recenze");
            return;
        }

        options = review.Options;

        StateHasChanged();

        base.OnInitialized();
    }
}
