/*
 * Insurance company form and list model; Title is required.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.InsuranceCompany;

public class InsuranceCompanyViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Title { get; set; } = "";

    public string? Description { get; set; }
}
