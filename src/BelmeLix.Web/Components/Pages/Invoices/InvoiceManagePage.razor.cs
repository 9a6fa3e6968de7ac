/*
 * Prepares the invoice form for three routes: editing when invoiceId is present, or creating a new
 * invoice, optionally prefilled from a reservation. Currencies are loaded first in every case. The
 * edit path maps the stored invoice into the form model. The create path sets both dates and the
 * invoice number, and for a reservation it adds one detail line priced at the reservation total.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Invoice;
using AutoMapper;
using BelmeLix.Domain.Entities;

namespace BelmeLix.Web.Components.Pages.Invoices;

/// <summary>
/// Code-behind komponenta pro stránku správy faktury.
/// </summary>
[Route("/spravovat-fakturu/{invoiceId:int}")]
[Route("/vytvorit-fakturu")]
[Route("/vytvorit-fakturu/rezervace/{reservationId:int}")]
public partial class InvoiceManagePage : ComponentBase
{
    [Parameter] public int? invoiceId { get; set; }
    [Parameter] public int? reservationId { get; set; }

    [Inject] IInvoiceService InvoiceService { get; set; } = null!;
    [Inject] ICurrencyService CurrencyService { get; set; } = null!;
    [Inject] IReservationService ReservationService { get; set; } = null!;
    [Inject] AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] IMapper Mapper { get; set; } = null!;

    protected InvoiceFormViewModel model = new();
    List<CurrencyViewModel> currencies = [];

    /// <inheritdoc />
    /// <remarks>
    /// Načte existující fakturu při editaci nebo inicializuje výchozí hodnoty pro novou fakturu.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        currencies = await CurrencyService.GetAll();
        // invoiceId takes precedence, and reservationId is read only on the create path; no route
        // supplies both.
        if (invoiceId.HasValue)
        {
            var invoice = await InvoiceService.GetById(invoiceId.Value);

            model = Mapper.Map<InvoiceFormViewModel>(invoice);
        }
        else
        {
            // The due date is 15 days after the invoice date, so an invoice created on day 1 is
            // due on day 16. Both dates use local time.
            model = new InvoiceFormViewModel
            {
                InvoiceDate = DateTime.Now,
                DueDate = DateTime.Now.AddDays(15),
                InvoiceNumber = await InvoiceService.GetLastInvoiceVariableSymbol()
            };
            if (reservationId.HasValue)
            {
                var reservation = await ReservationService.GetById(reservationId.Value);
                // The reservation's own id is stored on the model, and its room number and total
                // price become the single prefilled detail line.
                model.ReservationId = reservation.Id;
                model.InvoiceDetails.Add(new InvoiceDetailViewModel { LinkedDestination = $"Ubytování, pokoj {reservation.RoomNumber}",
                               DestinationPrice = reservation.TotalPrice });
            }
        }
    }
}
