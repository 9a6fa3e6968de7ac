/*
 * Tests employees and accounts. Covers registering an employee through AccountService, editing
 * them through EmployeeService and signing in, refusing a weak password, keeping a missing profile
 * picture missing, and editing the signed-in user's profile and tasks. The last test posts the
 * profile form as plain HTTP, after logging in through the login form, carrying the antiforgery
 * token read from each page.
 */
using System.Text.RegularExpressions;
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.AppUser;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Task;

namespace BelmeLix.Tests;

[Collection("app")]
public class EmployeeTests(AppFactory app)
{
    [Fact]
    public async Task CreatedEmployeeIsEditedAndSignsIn()
    {
        using var scope = app.Scope();
        var accounts = app.Get<AccountService>(scope);
        var employees = app.Get<EmployeeService>(scope);
        // Role and insurer come from the seeded lists so the detail's joined names can be compared
        // with them.
        var role = (await accounts.GetRolesAsync()).Single(r => r.Name == "Receptionist");
        var insurer = (await app.Get<InsuranceCompanyService>(scope).GetInsuranceCompaniesAsync()).First();
        var form = new EmployeeFormViewModel
        {
            UserName = "jana@demo.example", Email = "jana@demo.example", Password = "Heslo123!", ConfirmPassword = "Heslo123!",
            FirstName = "Jana", LastName = "Nová", RoleId = role.Id, InsuranceCompanyId = insurer.Id
        };
        // RegisterEmployeeAsync is expected to fill form.Id, which the update and the detail
        // lookup then use.
        await accounts.RegisterEmployeeAsync(form);

        form.LastName = "Dvořáková";
        await employees.UpdateEmployeeAsync(form);
        var detail = await employees.GetEmployeeByIdAsync(form.Id!);
        Assert.Equal("Dvořáková", detail!.LastName);
        Assert.Equal("Receptionist", detail.RoleName);
        Assert.Equal(insurer.Title, detail.InsuranceCompanyName);
        // Signing in after the update shows the name edit left the stored password working.
        Assert.True((await accounts.LoginAsync(new LoginViewModel { Email = "jana@demo.example", Password = "Heslo123!" })).Succeeded);
    }

    [Fact]
    public async Task WeakPasswordIsRefusedWithIdentitysMessage()
    {
        using var scope = app.Scope();
        var form = new EmployeeFormViewModel { UserName = "petr@demo.example", Email = "petr@demo.example", Password = "x", FirstName = "Petr", LastName = "Malý" };

        // The password "x" is refused and surfaces as InvalidOperationException; no employee with
        // that email may be left behind.
        await Assert.ThrowsAsync<InvalidOperationException>(() => app.Get<AccountService>(scope).RegisterEmployeeAsync(form));
        Assert.Null(await app.Get<EmployeeService>(scope).GetEmployeeByEmail("petr@demo.example"));
    }

    [Fact]
    public async Task EmployeeWithoutPictureKeepsNoPictureWhenSaved()
    {
        using var scope = app.Scope();
        var employees = app.Get<EmployeeService>(scope);
        var marie = (await employees.GetEmployeesAsync()).Single(e => e.FirstName == "Marie");
        Assert.Null(marie.ProfilePicture);

        // The listed employee is mapped back to a form and saved unchanged; its picture must stay
        // null afterwards.
        await employees.UpdateEmployeeAsync(app.Get<IMapper>(scope).Map<EmployeeFormViewModel>(marie));
        Assert.Null((await employees.GetEmployeeByIdAsync(marie.Id))!.ProfilePicture);
    }

    [Fact]
    public async Task ProfileEditAndTasksOfSignedInUser()
    {
        using var scope = app.Scope();
        var me = await app.Get<EmployeeService>(scope).GetEmployeeByEmail("recepce@demo.example");
        // Mapping from the current employee keeps every field except City at its stored value.
        var profile = app.Get<IMapper>(scope).Map<UpdateEmployeeViewModel>(me);
        profile.City = "Olomouc";
        await app.Get<AccountService>(scope).UpdateUserAsync(profile);
        Assert.Equal("Olomouc", (await app.Get<EmployeeService>(scope).GetEmployeeByEmail("recepce@demo.example"))!.City);

        var tasks = app.Get<TaskService>(scope);
        var first = new TaskViewModel { Title = "Objednat ručníky" };
        var second = new TaskViewModel { Title = "Zkontrolovat pokoj 201" };
        // CreateTask is expected to set each task's Id, which UpdateTask and DeleteTask rely on.
        await tasks.CreateTask(first, me!.Id);
        await tasks.CreateTask(second, me.Id);
        first.IsCompleted = true;
        await tasks.UpdateTask(first);
        await tasks.DeleteTask(second.Id);

        var list = await tasks.GetTasksForEmployeeAsync(me.Id);
        // Only the first task remains after the delete, and its completed flag survived
        // UpdateTask.
        Assert.Equal(["Objednat ručníky"], list.Select(t => t.Title));
        Assert.True(list[0].IsCompleted);
    }

    [Fact]
    public async Task ProfileFormPostedBeforeThePageIsInteractiveSavesTypedValues()
    {
        // The client keeps cookies between requests, so the login cookie carries over to the
        // profile post.
        var client = app.CreateClient();
        async Task<HttpResponseMessage> Post(string path, string handler, Dictionary<string, string> fields)
        {
            // Each post first GETs the page to pull the antiforgery token out of its HTML and
            // names the form handler in the _handler field.
            var page = await client.GetStringAsync(path);
            fields["_handler"] = handler;
            fields["__RequestVerificationToken"] = Regex.Match(page, "name=\"__RequestVerificationToken\" value=\"([^\"]+)\"").Groups[1].Value;
            return await client.PostAsync(path, new FormUrlEncodedContent(fields));
        }
        await Post("/login", "login", new() { ["loginModel.Email"] = "admin@demo.example", ["loginModel.Password"] = "DEMO_PASSWORD" });

        // Field names carry the bound model's prefix; RoleId is sent as the role name.
        var response = await Post("/muj-profil", "EditUser", new()
        {
            ["userProfileModel.RoleId"] = "Admin", ["userProfileModel.FirstName"] = "Admin", ["userProfileModel.LastName"] = "Demo",
            ["userProfileModel.Email"] = "admin@demo.example", ["userProfileModel.City"] = "Plzeň", ["userProfileModel.Country"] = "Česko"
        });

        // A success status alone proves little, so the city is read back through a fresh scope.
        response.EnsureSuccessStatusCode();
        using var scope = app.Scope();
        Assert.Equal("Plzeň", (await app.Get<EmployeeService>(scope).GetEmployeeByEmail("admin@demo.example"))!.City);
    }
}
