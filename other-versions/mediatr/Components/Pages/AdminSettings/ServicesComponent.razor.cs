/*
 * Fetches services via GetAllServicesQuery at initialization, passing no cancellation token, and
 * stores them as a list.
 */
using BelmeLix.Domain.Features.Services;
using MediatR;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class ServicesComponent : ComponentBase
{
    /// <summary>
    /// Null while loading; an empty list means none came back.
    /// </summary>
    private List<Service>? _services;

    protected override async Task OnInitializedAsync()
    {
        var result = await Mediator.Send(new BelmeLix.Application.Features.Services.Queries.GetAllServicesQuery(), CancellationToken.None);
        _services = [.. result];
    }
}
