/*
 * Shows every reservation in a grid fed from one list loaded at startup, and clears the
 * delete-dialog id on request.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Domain.Enums;
using BelmeLix.Web.Services;
using BelmeLix.Web.ViewModels;
using BelmeLix.Web.ViewModels.Reservation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Route("/rezervace")]
partial class ReservationPage : ComponentBase
{
    protected override async Task OnInitializedAsync() => 
        _reservations = await ReservationService.GetAllIncludingAsync();
    
    private ValueTask<GridItemsProviderResult<ReservationViewModel>> ProvideAsync(GridItemsProviderRequest<ReservationViewModel> request)
    {
        // ApplyTo runs the grid's sort and Skip/Take on the in-memory list; the ! relies on
        // initialization having finished first.
        var result = request.ApplyTo(_reservations!.AsQueryable());

        return ValueTask.FromResult(GridItemsProviderResult.From(
            result.ToArray(), _reservations!.Count));
    }

    private void CloseModalDelete() => _deleteId = null;
}
