/*
 * Tests invoices and payments. A helper creates a two-item invoice numbered by
 * GetLastInvoiceVariableSymbol. Tests check its listed total, detail, status change and delete,
 * and an invoice saved straight through IInvoiceRepository. Payments are checked listed with their
 * invoice, method and reservation and then edited, including one on an invoice without a
 * reservation. The last test checks both forms' validation messages.
 */
using System.ComponentModel.DataAnnotations;
using AutoMapper;
using BelmeLix.Application.DTO.Enums;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Payment;

namespace BelmeLix.Tests;

[Collection("app")]
public class InvoicePaymentTests(AppFactory app)
{
    /// <summary>
    /// Items 1000 with tax 21 and 300 with discount 100; the expected listed amount 1410 equals
    /// 1000 plus 21 percent (1210) plus 300 minus 100 (200). The reservation id may be null.
    /// </summary>
    private static async Task<int> CreateInvoiceAsync(IInvoiceService invoices, int? reservationId) =>
        await invoices.Create(new InvoiceFormViewModel
        {
            InvoiceNumber = await invoices.GetLastInvoiceVariableSymbol(),
            ReservationId = reservationId,
            InvoiceDetails =
            [
                new() { LinkedDestination = "Ubytování", DestinationPrice = 1000, Tax = 21 },
                new() { LinkedDestination = "Snídaně", DestinationPrice = 300, Discount = 100 }
            ]
        });

    [Fact]
    public async Task InvoiceWithTwoItemsIsListedWithItsTotalAndItsStatusChanges()
    {
        using var scope = app.Scope();
        var invoices = app.Get<IInvoiceService>(scope);
        var reservation = (await app.Get<ReservationService>(scope).GetReservationsAsync()).First();
        var id = await CreateInvoiceAsync(invoices, reservation.Id);
        // A second invoice on the same reservation exists only to be deleted, leaving the first
        // untouched.
        var other = await CreateInvoiceAsync(invoices, reservation.Id);

        Assert.Equal(1410m, (await invoices.GetAll()).Single(i => i.Id == id).Amount);
        var detail = await invoices.GetById(id);
        Assert.Equal(2, detail!.InvoiceDetails.Count);

        // The detail is mapped back to a form so Update receives every other field unchanged, with
        // only Status set to Paid.
        var form = app.Get<IMapper>(scope).Map<InvoiceFormViewModel>(detail);
        form.Status = InvoiceStatus.Paid;
        await invoices.Update(form);
        Assert.Equal(InvoiceStatus.Paid, (await invoices.GetById(id))!.Status);

        await invoices.Delete(other);
        Assert.DoesNotContain(await invoices.GetAll(), i => i.Id == other);
        // After Delete the invoice must be gone from both the list and the lookup by id.
        Assert.Null(await invoices.GetById(other));
    }

    [Fact]
    public async Task RepositoryCreateSavesTheInvoice()
    {
        // A tick-based number tells this invoice apart from the others created in the run.
        var number = "R" + DateTime.Now.Ticks;
        using (var scope = app.Scope())
            await app.Get<IInvoiceRepository>(scope).CreateInvoiceAsync(new InvoiceFormViewModel { InvoiceNumber = number });

        // Writing and reading use separate scopes, so the read sees only what the repository saved
        // to the database.
        using (var scope = app.Scope())
            Assert.Contains(await app.Get<IInvoiceService>(scope).GetAll(), i => i.InvoiceNumber == number);
    }

    [Fact]
    public async Task PaymentForAnInvoiceIsListedAndEditable()
    {
        using var scope = app.Scope();
        var invoices = app.Get<IInvoiceService>(scope);
        var payments = app.Get<PaymentService>(scope);
        var reservation = (await app.Get<ReservationService>(scope).GetReservationsAsync()).First();
        var invoiceId = await CreateInvoiceAsync(invoices, reservation.Id);
        var invoice = (await invoices.GetAll()).Single(i => i.Id == invoiceId);
        var method = (await payments.GetAllPaymentMethods()).First();

        // Pays the invoice's full listed amount with the first payment method.
        var id = await payments.Create(new PaymentFormViewModel { InvoiceId = invoiceId, PaymentMethodId = method.Id, Amount = invoice.Amount });

        var listed = (await payments.GetPaymentsAsync()).Single(p => p.Id == id);
        Assert.Equal(invoice.InvoiceNumber, listed.InvoiceNumber);
        Assert.Equal(method.Title, listed.PaymentMethodName);
        // The payment form sets only InvoiceId, so the listed reservation id must come through the
        // invoice.
        Assert.Equal(reservation.Id, listed.ReservationId);

        // Mapping the detail back to a form must keep InvoiceId, which Update needs.
        var form = app.Get<IMapper>(scope).Map<PaymentFormViewModel>(await payments.GetById(id));
        Assert.Equal(invoiceId, form.InvoiceId);
        form.Amount = 500;
        await payments.Update(form);
        var detail = await payments.GetById(id);
        Assert.Equal(500, detail!.Amount);
        // The detail's single item follows the new amount too, so Update changes both.
        Assert.Equal(500, detail.Items.Single().Amount);
    }

    [Fact]
    public async Task PaymentForAnInvoiceWithoutReservationIsEditable()
    {
        using var scope = app.Scope();
        var payments = app.Get<PaymentService>(scope);
        // An invoice with a null reservation covers the path where the payment has no reservation;
        // the method id 1 is used directly rather than looked up.
        var invoiceId = await CreateInvoiceAsync(app.Get<IInvoiceService>(scope), null);
        var id = await payments.Create(new PaymentFormViewModel { InvoiceId = invoiceId, PaymentMethodId = 1, Amount = 100 });

        var form = app.Get<IMapper>(scope).Map<PaymentFormViewModel>(await payments.GetById(id));
        form.Amount = 80;
        await payments.Update(form);
        Assert.Equal(80, (await payments.GetById(id))!.Amount);
    }

    [Fact]
    public void EmptyRequiredFieldsAreRefused()
    {
        static List<string?> Errors(object model)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            return results.Select(r => r.ErrorMessage).ToList();
        }
        Assert.Contains("Číslo faktury je povinné.", Errors(new InvoiceFormViewModel { InvoiceNumber = "" }));
        // An empty payment form yields exactly these three messages, in this order.
        Assert.Equal(["Částka musí být kladná.", "Vyberte způsob platby.", "Vyberte fakturu."], Errors(new PaymentFormViewModel()));
    }
}
