/*
 * Loads one review's detail by the route id during initialization and keeps it for display.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Review;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Review;

[Route("/recenze/{Id:int}")]
partial class ReviewDetailPage : ComponentBase
{
    /// <summary>
    /// Filled from the route; the int constraint rejects non-numeric ids.
    /// </summary>
    [Parameter] public int Id { get; set; } = 0;
    
    protected override async Task OnInitializedAsync() =>
        _review = await ReviewService.GetDetailAsync(Id);
}
