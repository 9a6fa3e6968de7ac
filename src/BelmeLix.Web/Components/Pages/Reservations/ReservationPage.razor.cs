/*
 * Shows every reservation in a grid fed from one list loaded at startup, and clears the
 * delete-dialog id on request.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Route("/rezervace")]
partial class ReservationPage : ComponentBase
{
    protected override async Task OnInitializedAsync() => 
        _reservations = await ReservationService.GetReservationsAsync();
    
    private ValueTask<GridItemsProviderResult<ReservationViewModel>> ProvideAsync(GridItemsProviderRequest<ReservationViewModel> request)
    {
        // The grid's sort and Skip/Take run on the in-memory list; the ! relies on
        // initialization having finished first.
        var result = request.ApplySorting(_reservations!.AsQueryable()).Skip(request.StartIndex).Take(request.Count ?? _reservations!.Count);

        return ValueTask.FromResult(GridItemsProviderResult.From(
            result.ToArray(), _reservations!.Count));
    }

    private void CloseModalDelete() => _deleteId = null;
}
