/*
 * Invoice models: a list row, a detail view that adds customer, room and line items, a create/edit
 * form, and the line item itself.
 */
using System.ComponentModel.DataAnnotations;
using BelmeLix.Application.DTO.Enums;

namespace BelmeLix.Application.ViewModels.Invoice;

public class InvoiceViewModel
{
    public int Id { get; set; }
    public string InvoiceNumber { get; set; } = "";
    public DateTime InvoiceDate { get; set; }
    public DateTime DueDate { get; set; }
    /// <summary>
    /// ReservationService ignores Canceled invoices and treats a reservation as paid only when
    /// every remaining invoice is Paid.
    /// </summary>
    public InvoiceStatus Status { get; set; }
    public string? Description { get; set; }
    public int ReservationId { get; set; }
    public decimal Amount { get; set; }
}

public class DetailInvoiceViewModel : InvoiceViewModel
{
    public string CustomerName { get; set; } = "";
    public string RoomNumber { get; set; } = "";
    public List<InvoiceDetailViewModel> InvoiceDetails { get; set; } = [];
}

public class InvoiceFormViewModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Číslo faktury je povinné.")]
    public string InvoiceNumber { get; set; } = "";

    public DateTime InvoiceDate { get; set; } = DateTime.Today;
    /// <summary>
    /// New invoices default to today, due 14 days later.
    /// </summary>
    public DateTime DueDate { get; set; } = DateTime.Today.AddDays(14);
    public InvoiceStatus Status { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Nullable, so a form can be left without a reservation.
    /// </summary>
    public int? ReservationId { get; set; }
    public List<InvoiceDetailViewModel> InvoiceDetails { get; set; } = [];
}

public class InvoiceDetailViewModel
{
    public int Id { get; set; }
    public int InvoiceId { get; set; }

    [Required(ErrorMessage = "Položka je povinná.")]
    public string LinkedDestination { get; set; } = "";

    public decimal DestinationPrice { get; set; }
    public decimal Discount { get; set; }
    public decimal Tax { get; set; }
    /// <summary>
    /// A stored value; nothing in this model derives it from price, discount and tax.
    /// </summary>
    public decimal TotalPrice { get; set; }
}
