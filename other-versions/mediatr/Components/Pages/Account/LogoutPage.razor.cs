/*
 * Sends LogoutUserCommand whenever the /logout page initializes; its result is not used.
 */
using BelmeLix.Application.Features.Authentication.Commands;
using MediatR;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Account;

[Route("/logout")]
public partial class LogoutPage : ComponentBase
{
    protected override async Task OnInitializedAsync()
        => await Mediator.Send(new LogoutUserCommand());
}
