/*
 * Checks sign-in of the seeded admin account through AccountService.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.AppUser;

namespace BelmeLix.Tests;

[Collection("app")]
public class AccountTests(AppFactory app)
{
    [Fact]
    public async Task SeededAdminSignsInWithRightPasswordOnly()
    {
        using var scope = app.Scope();
        var accounts = app.Get<AccountService>(scope);

        Assert.True((await accounts.LoginAsync(new LoginViewModel { Email = "admin@demo.example", Password = "DEMO_PASSWORD" })).Succeeded);
        // A wrong password and an unknown email must both fail, so LoginAsync cannot succeed on
        // only one of the two matching.
        Assert.False((await accounts.LoginAsync(new LoginViewModel { Email = "admin@demo.example", Password = "wrong" })).Succeeded);
        Assert.False((await accounts.LoginAsync(new LoginViewModel { Email = "nobody@demo.example", Password = "DEMO_PASSWORD" })).Succeeded);
    }
}
