/*
 * Payment models: a list row with method, customer, invoice number and currency, and a detail view
 * listing the items that split the amount across invoices. Also includes the create/edit form and
 * the payment-method model.
 */
using System.ComponentModel.DataAnnotations;

namespace BelmeLix.Application.ViewModels.Payment;

public class PaymentViewModel
{
    /// <summary>
    /// Payments use Guid ids, while their items use int ids.
    /// </summary>
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public int? ReservationId { get; set; }
    public decimal Amount { get; set; }
    public bool Applied { get; set; }
    public string? Description { get; set; }
    public int PaymentMethodId { get; set; }
    public string? BankAccount { get; set; }
    public string? PaymentMethodName { get; set; }
    public string? CustomerName { get; set; }
    public string InvoiceNumber { get; set; } = "";
    public string? CurrencySymbol { get; set; }
}

public class DetailPaymentViewModel : PaymentViewModel
{
    /// <summary>
    /// Each item assigns part of the payment to one invoice and points back through PaymentId.
    /// </summary>
    public List<ItemPaymentViewModel> Items { get; set; } = [];
}

public class ItemPaymentViewModel
{
    public int Id { get; set; }
    public decimal Amount { get; set; }
    public int InvoiceId { get; set; }
    public Guid PaymentId { get; set; }
}

public class PaymentFormViewModel
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; } = DateTime.Today;
    public int? ReservationId { get; set; }

    /// <summary>
    /// The minimum of 0.01 rejects zero and negative amounts.
    /// </summary>
    [Range(0.01, double.MaxValue, ErrorMessage = "Částka musí být kladná.")]
    public decimal Amount { get; set; }

    public bool Applied { get; set; }
    public string? Description { get; set; }

    /// <summary>
    /// The range starts at 1, so an unselected method (0) fails.
    /// </summary>
    [Range(1, int.MaxValue, ErrorMessage = "Vyberte způsob platby.")]
    public int PaymentMethodId { get; set; }

    public string? BankAccount { get; set; }

    /// <summary>
    /// The form takes one invoice; 0 (none chosen) fails.
    /// </summary>
    [Range(1, int.MaxValue, ErrorMessage = "Vyberte fakturu.")]
    public int InvoiceId { get; set; }
}

public class PaymentMethodViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Název je povinný.")]
    public string Title { get; set; } = "";

    public string? Description { get; set; }
    /// <summary>
    /// New payment methods start active.
    /// </summary>
    public bool IsActive { get; set; } = true;
}
