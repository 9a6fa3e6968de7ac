/*
 * Sends GetRedirectUrlQuery on initialization and discards its result; the component keeps no
 * state.
 */
using BelmeLix.Application.Features.Authentication.Queries;
using MediatR;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Account;

public partial class RedirectToLogin : ComponentBase
{
    protected override void OnInitialized()
        => Mediator.Send(new GetRedirectUrlQuery());
}
