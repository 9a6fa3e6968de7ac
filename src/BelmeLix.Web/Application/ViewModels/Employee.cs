/*
 * Three employee models. DetailEmployeeViewModel shows a full record with the insurance company
 * and role names beside their ids. UpdateEmployeeViewModel limits edits to name, contact, role and
 * picture, with no job, salary or employment fields. EmployeeFormViewModel is the full create/edit
 * form, including user name and password.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Employee;

public class DetailEmployeeViewModel
{
    /// <summary>
    /// The employee Id is a string, unlike the int ids of the other models.
    /// </summary>
    public string Id { get; set; } = "";
    public string? UserName { get; set; }
    public string Email { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string? PhoneNumber { get; set; }
    public string? PersonalIdentificationNumber { get; set; }
    public string? PlaceOfBirth { get; set; }
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PostalCode { get; set; }
    public string? JobTitle { get; set; }
    public decimal Salary { get; set; }
    public DateTime StartDate { get; set; }
    public bool IsEmployed { get; set; }
    public int InsuranceCompanyId { get; set; }
    public string? InsuranceCompanyName { get; set; }
    public string? RoleId { get; set; }
    public string? RoleName { get; set; }
    /// <summary>
    /// The picture is held as raw bytes.
    /// </summary>
    public byte[]? ProfilePicture { get; set; }
}

public class UpdateEmployeeViewModel
{
    public string Id { get; set; } = "";

    [Required(ErrorMessage = "Jméno je povinné.")]
    public string FirstName { get; set; } = "";

    [Required(ErrorMessage = "Příjmení je povinné.")]
    public string LastName { get; set; } = "";

    [Required(ErrorMessage = "Email je povinný.")]
    [EmailAddress(ErrorMessage = "Neplatný formát emailu.")]
    public string Email { get; set; } = "";

    public string? PhoneNumber { get; set; }
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PostalCode { get; set; }
    public string? RoleId { get; set; }
    public byte[]? ProfilePicture { get; set; }
}

public class EmployeeFormViewModel
{
    /// <summary>
    /// Null for an employee not yet created.
    /// </summary>
    public string? Id { get; set; }

    [Required(ErrorMessage = "Uživatelské jméno je povinné.")]
    public string UserName { get; set; } = "";

    [Required(ErrorMessage = "Email je povinný.")]
    [EmailAddress(ErrorMessage = "Neplatný formát emailu.")]
    public string Email { get; set; } = "";

    /// <summary>
    /// Not required, so the form passes validation with no password.
    /// </summary>
    public string? Password { get; set; }

    /// <summary>
    /// Compare requires ConfirmPassword to equal Password; two empty values are equal and pass.
    /// </summary>
    [Compare(nameof(Password), ErrorMessage = "Hesla se neshodují.")]
    public string? ConfirmPassword { get; set; }

    [Required(ErrorMessage = "Jméno je povinné.")]
    public string FirstName { get; set; } = "";

    [Required(ErrorMessage = "Příjmení je povinné.")]
    public string LastName { get; set; } = "";

    public string? PersonalIdentificationNumber { get; set; }
    public string? PhoneNumber { get; set; }
    public string? PlaceOfBirth { get; set; }
    public string? Address { get; set; }
    public string? City { get; set; }
    public string? PostalCode { get; set; }
    public string? Country { get; set; }
    public string? JobTitle { get; set; }
    /// <summary>
    /// New employees default to starting today and to being employed.
    /// </summary>
    public DateTime StartDate { get; set; } = DateTime.Today;
    public decimal Salary { get; set; }
    public bool IsEmployed { get; set; } = true;
    /// <summary>
    /// No range attribute, so 0 passes validation here.
    /// </summary>
    public int InsuranceCompanyId { get; set; }

    /// <summary>
    /// Nullable but Required, so an empty role selection fails.
    /// </summary>
    [Required(ErrorMessage = "Role je povinná.")]
    public string? RoleId { get; set; }

    public byte[]? ProfilePicture { get; set; }
}
