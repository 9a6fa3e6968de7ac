/*
 * Sends the bound login form as a LoginUserCommand and shows a message based on whether the
 * handler reports success.
 */
using BelmeLix.Application.Features.Authentication;
using BelmeLix.Application.Features.Authentication.Commands;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Account;

[AllowAnonymous]
[Route("/login")]
public partial class LoginPage : ComponentBase
{
    private LoginModel _loginForm = new();
    private string _message = string.Empty;

    private async Task LoginUserAsync()
    {
        var successful = await Mediator.Send(new LoginUserCommand(_loginForm, new("/", true)));
        // Any false result, whatever its cause, shows the same wrong-credentials text.
        _message = successful ? "Login successful." : "Wrong email or password.";
    }
}
