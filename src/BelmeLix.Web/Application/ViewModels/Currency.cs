/*
 * Currency form and list model; code, name and symbol are required, and Rate defaults to 1.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Currency;

public class CurrencyViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Kód je povinný.")]
    public string Code { get; set; } = "";

    [Required(ErrorMessage = "Název je povinný.")]
    public string Name { get; set; } = "";

    [Required(ErrorMessage = "Symbol je povinný.")]
    public string Symbol { get; set; } = "";

    public decimal Rate { get; set; } = 1;
}
