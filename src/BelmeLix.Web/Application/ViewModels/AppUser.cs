/*
 * Login form model: both fields are required, and Email must have a valid email format.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.AppUser;

public class LoginViewModel
{
    [Required(ErrorMessage = "Email je povinný.")]
    [EmailAddress(ErrorMessage = "Neplatný formát emailu.")]
    public string Email { get; set; } = "";

    [Required(ErrorMessage = "Heslo je povinné.")]
    public string Password { get; set; } = "";
}
