/*
 * Customer models: a list row, a create/edit form with identity-document and contact fields, and a
 * detail view that adds timestamps to the form fields.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Customer;

public class CustomerViewModel
{
    public int Id { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? PersonalIdentificationNumber { get; set; }
}

public class CustomerFormViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Jméno je povinné.")]
    public string FirstName { get; set; } = "";

    [Required(ErrorMessage = "Příjmení je povinné.")]
    public string LastName { get; set; } = "";

    /// <summary>
    /// A document number is required, and Email must be present and in email format.
    /// </summary>
    [Required(ErrorMessage = "Číslo dokladu je povinné.")]
    public string DocumentNumber { get; set; } = "";

    /// <summary>
    /// Prefills with issue today, expiry ten years ahead and birth thirty years back. No attribute
    /// checks these dates against each other.
    /// </summary>
    public DateTime DateOfIssue { get; set; } = DateTime.Today;
    public DateTime DateOfExpiry { get; set; } = DateTime.Today.AddYears(10);
    public DateTime DateOfBirth { get; set; } = DateTime.Today.AddYears(-30);
    public string? PlaceOfBirth { get; set; }
    public string? PersonalIdentificationNumber { get; set; }
    public string? Nationality { get; set; }
    public string? Phone { get; set; }

    [Required(ErrorMessage = "Email je povinný.")]
    [EmailAddress(ErrorMessage = "Neplatný formát emailu.")]
    public string Email { get; set; } = "";

    public string? Address { get; set; }
    public string? City { get; set; }
    public string? Country { get; set; }
    public string? PostalCode { get; set; }
}

/// <summary>
/// Inherits every form field, so the detail view shows what the form holds, plus CreatedAt and
/// UpdatedAt.
/// </summary>
public class DetailCustomerViewModel : CustomerFormViewModel
{
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }
}
