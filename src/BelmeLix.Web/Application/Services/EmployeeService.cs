/*
 * Reads and updates employees, which are the Identity user type, by combining the EF Core Users
 * set with UserManager and RoleManager. Reads load the insurance company and then add the first
 * role name and its id through ToDetailAsync, with separate role lookups for each employee.
 * Updates map the form onto the tracked user, switch the role only when it differs, and reset the
 * password only when a new one is given.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class EmployeeService(BelmeLixDbContext context, UserManager<Employee> userManager,
    RoleManager<IdentityRole> roleManager, IMapper mapper)
{
    public async Task<List<DetailEmployeeViewModel>> GetEmployeesAsync()
    {
        var employees = await context.Users.Include(e => e.InsuranceCompany)
            .OrderBy(e => e.LastName).ToListAsync();
        var result = new List<DetailEmployeeViewModel>();
        // Awaited one at a time, because a DbContext does not allow concurrent queries.
        foreach (var employee in employees)
            result.Add(await ToDetailAsync(employee));
        return result;
    }

    public async Task<DetailEmployeeViewModel?> GetEmployeeByEmail(string email)
    {
        var employee = await context.Users.Include(e => e.InsuranceCompany)
            .SingleOrDefaultAsync(e => e.NormalizedEmail == email.ToUpperInvariant());
        return employee == null ? null : await ToDetailAsync(employee);
    }

    public async Task<DetailEmployeeViewModel?> GetEmployeeByIdAsync(string id)
    {
        var employee = await context.Users.Include(e => e.InsuranceCompany)
            .SingleOrDefaultAsync(e => e.Id == id);
        return employee == null ? null : await ToDetailAsync(employee);
    }

    /// <summary>Saves the form onto the employee, moves them to the chosen role, and sets a new password when one is given.</summary>
    public async Task UpdateEmployeeAsync(EmployeeFormViewModel model)
    {
        var employee = await userManager.FindByIdAsync(model.Id!)
            ?? throw new InvalidOperationException("Zaměstnanec nebyl nalezen.");
        mapper.Map(model, employee);
        AccountService.ThrowIfFailed(await userManager.UpdateAsync(employee));

        var role = model.RoleId == null ? null : await roleManager.FindByIdAsync(model.RoleId);
        // A role the employee already holds skips the swap; otherwise all current roles are
        // removed before the new one is added, leaving the employee with exactly one role on
        // success.
        if (role != null && !await userManager.IsInRoleAsync(employee, role.Name!))
        {
            AccountService.ThrowIfFailed(await userManager.RemoveFromRolesAsync(employee, await userManager.GetRolesAsync(employee)));
            AccountService.ThrowIfFailed(await userManager.AddToRoleAsync(employee, role.Name!));
        }
        if (!string.IsNullOrEmpty(model.Password))
        {
            // A reset token lets the password be replaced without the old one.
            var token = await userManager.GeneratePasswordResetTokenAsync(employee);
            AccountService.ThrowIfFailed(await userManager.ResetPasswordAsync(employee, token, model.Password));
        }
    }

    private async Task<DetailEmployeeViewModel> ToDetailAsync(Employee employee)
    {
        var detail = mapper.Map<DetailEmployeeViewModel>(employee);
        // Only the first role is used; with no role, RoleName and RoleId keep their mapped
        // defaults.
        var roleName = (await userManager.GetRolesAsync(employee)).FirstOrDefault();
        if (roleName != null)
        {
            detail.RoleName = roleName;
            detail.RoleId = (await roleManager.FindByNameAsync(roleName))?.Id;
        }
        return detail;
    }
}
