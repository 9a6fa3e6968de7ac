/*
 * Role form model with a string Id; Name is required.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Role;

public class RoleViewModel
{
    public string Id { get; set; } = "";

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";
}
