/*
 * Fetches room types via GetAllRoomTypesQuery at initialization and stores them as a list.
 */
using BelmeLix.Application.Features.RoomTypes.Dtos;
using BelmeLix.Application.Features.RoomTypes.Queries;
using MediatR;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class RoomTypesComponent : ComponentBase
{
    /// <summary>
    /// Stays null until the query returns, unlike an empty list.
    /// </summary>
    private List<RoomTypeDto>? _roomTypes;

    protected override async Task OnInitializedAsync()
    {
        var roomTypes = await Mediator.Send(new GetAllRoomTypesQuery(), CancellationToken.None);
        _roomTypes = [.. roomTypes];
    }
}
