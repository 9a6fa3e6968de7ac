/*
 * Prepares the payment form for editing an existing payment, creating one for a given invoice, or
 * creating one with no invoice. The edit path runs when the paymentId route value is non-empty. It
 * maps the stored payment into the model and loads only the payment methods. The create paths also
 * load every invoice for selection and prefill the date, plus the invoice id and amount when an
 * invoice is given.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using AutoMapper;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Domain.Entities;

namespace BelmeLix.Web.Components.Pages.Payments;

/// <summary>
/// Code-behind komponenta pro stránku správy platby včetně vytvoření i editace.
/// </summary>
[Route("/spravovat-platbu/{paymentId}")]
[Route("/vytvorit-platbu/{invoiceId:int}")]
[Route("/vytvorit-platbu")]
public partial class PaymentManagePage : ComponentBase
{
    /// <summary>
    /// A string because the edit route has no type constraint; a non-empty value must be a valid
    /// Guid for Guid.Parse below.
    /// </summary>
    [Parameter] public string paymentId { get; set; } = string.Empty;

    [Parameter] public int? invoiceId { get; set; }

    [Inject] IPaymentService PaymentService { get; set; } = null!;
    [Inject] IInvoiceService InvoiceService { get; set; } = null!;
    [Inject] IMapper Mapper { get; set; } = null!;


    PaymentFormViewModel model = new();
    List<InvoiceViewModel> invoices = [];
    List<PaymentMethodViewModel> paymentMethods = [];

    /// <inheritdoc />
    /// <remarks>
    /// Načte existující platbu při editaci nebo inicializuje výchozí hodnoty pro novou platbu.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        if (!string.IsNullOrEmpty(paymentId))
        {
            var paymentViewModel = await PaymentService.GetById(Guid.Parse(paymentId));
            model = Mapper.Map<PaymentFormViewModel>(paymentViewModel);
            paymentMethods = await PaymentService.GetAllPaymentMethods();
            // Returning here leaves the invoice list empty on the edit path.
            return;
        }

        // With no invoiceId the invoice stays null, so InvoiceId and Amount both default to 0 in
        // the model below.
        var invoice = invoiceId is null ? null : await InvoiceService.GetById(invoiceId.Value);
        invoices = await InvoiceService.GetAll();
        paymentMethods = await PaymentService.GetAllPaymentMethods();

        model = new PaymentFormViewModel
        {
            Date = DateTime.Now,
            InvoiceId = invoiceId ?? 0,
            Amount = invoice?.Amount ?? 0
        };
    }
}
