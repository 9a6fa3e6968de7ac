/*
 * Wraps ASP.NET Core Identity for employee sign-in, role administration, registration and
 * self-service profile edits. Each Identity result goes through ThrowIfFailed, which turns a
 * failed IdentityResult into an InvalidOperationException carrying all of its error descriptions,
 * so callers see failures as exceptions. EmployeeService reuses the same helper. Forms map to
 * Employee through AutoMapper, and new keys are written back into the passed view models.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.AppUser;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Role;
using BelmeLix.Domain.Entities;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>Sign-in, sign-out and the user accounts of employees, through ASP.NET Core Identity.</summary>
public class AccountService(
    UserManager<Employee> userManager,
    SignInManager<Employee> signInManager,
    RoleManager<IdentityRole> roleManager,
    IMapper mapper)
{
    public async Task<SignInResult> LoginAsync(LoginViewModel model)
    {
        // The user is looked up by e-mail first, so sign-in takes an e-mail address; an unknown
        // address returns Failed, just as a wrong password does.
        var user = await userManager.FindByEmailAsync(model.Email);
        if (user == null)
            return SignInResult.Failed;
        // The cookie is not persistent, and failed attempts are not counted toward lockout.
        return await signInManager.PasswordSignInAsync(user, model.Password, isPersistent: false, lockoutOnFailure: false);
    }

    public Task LogoutAsync() => signInManager.SignOutAsync();

    public async Task<List<RoleViewModel>> GetRolesAsync() =>
        mapper.Map<List<RoleViewModel>>(await roleManager.Roles.OrderBy(r => r.Name).ToListAsync());

    public async Task<RoleViewModel> GetRoleByIdAsync(string id) =>
        mapper.Map<RoleViewModel>(await roleManager.FindByIdAsync(id));

    public async Task CreateRoleAsync(RoleViewModel model)
    {
        // IdentityRole's constructor generates the Id, so it can be copied back once the create
        // succeeds.
        var role = new IdentityRole(model.Name);
        ThrowIfFailed(await roleManager.CreateAsync(role));
        model.Id = role.Id;
    }

    public async Task UpdateRoleAsync(RoleViewModel model)
    {
        var role = await roleManager.FindByIdAsync(model.Id);
        // An unknown role id is ignored without an error.
        if (role == null)
            return;
        role.Name = model.Name;
        ThrowIfFailed(await roleManager.UpdateAsync(role));
    }

    public async Task DeleteRoleAsync(string id)
    {
        var role = await roleManager.FindByIdAsync(id);
        if (role != null)
            ThrowIfFailed(await roleManager.DeleteAsync(role));
    }

    /// <summary>Creates the employee's user with its password and role; throws with Identity's messages on failure.</summary>
    public async Task RegisterEmployeeAsync(EmployeeFormViewModel model)
    {
        var employee = mapper.Map<Employee>(model);
        // A null password is passed as empty, so Identity's password rules decide the outcome
        // instead of a null argument.
        var result = await userManager.CreateAsync(employee, model.Password ?? "");
        ThrowIfFailed(result);
        // No role is assigned when RoleId is null or unknown.
        var role = model.RoleId == null ? null : await roleManager.FindByIdAsync(model.RoleId);
        if (role != null)
            ThrowIfFailed(await userManager.AddToRoleAsync(employee, role.Name!));
        // The Identity key is written back into the form only after every step has succeeded.
        model.Id = employee.Id;
    }

    /// <summary>Saves the signed-in user's own profile.</summary>
    public async Task UpdateUserAsync(UpdateEmployeeViewModel model)
    {
        var user = await userManager.FindByIdAsync(model.Id)
            ?? throw new InvalidOperationException("Uživatel nebyl nalezen.");
        // Maps onto the tracked user, so UserManager.UpdateAsync saves the changed fields.
        mapper.Map(model, user);
        ThrowIfFailed(await userManager.UpdateAsync(user));
    }

    internal static void ThrowIfFailed(IdentityResult result)
    {
        // The error descriptions are joined with single spaces into one message.
        if (!result.Succeeded)
            throw new InvalidOperationException(string.Join(" ", result.Errors.Select(e => e.Description)));
    }
}
