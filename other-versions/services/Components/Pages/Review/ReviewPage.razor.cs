/*
 * Lists all reviews in a grid, loading them once and sorting and paging them in memory.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Domain.Enums;
using BelmeLix.Web.Services;
using BelmeLix.Web.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace BelmeLix.Web.Components.Pages.Review;

[Route("/recenze")]
partial class ReviewPage : ComponentBase
{
    protected override async Task OnInitializedAsync() =>
        _reviews = await ReviewService.GetAllIncludingAsync();

    private ValueTask<GridItemsProviderResult<ReviewViewModel>> ProvideAsync(GridItemsProviderRequest<ReviewViewModel> request)
    {
        var result = request.ApplyTo(_reviews!.AsQueryable());
        
        // The total is the whole list, not the page, so the pager can work out the page count; for
        // example, 45 reviews at 10 per page give 5 pages.
        return ValueTask.FromResult(GridItemsProviderResult.From(
            result.ToArray(), _reviews!.Count));
    }
    
    private void CloseModalDelete()
    {
        _deleteId = null;
    }
}
