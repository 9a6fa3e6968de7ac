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

    protected InvoiceFormModel model = new();
    List<CurrencyViewModel> currencies = [];

    /// <inheritdoc />
    /// <remarks>
    /// Načte existující fakturu při editaci nebo inicializuje výchozí hodnoty pro novou fakturu.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        currencies = await CurrencyService.GetAll();
        if (invoiceId.HasValue)
        {
            var invoice = await InvoiceService.GetById(invoiceId.Value);

            model = Mapper.Map<InvoiceFormModel>(invoice);
        }
        else
        {
            model = new InvoiceFormModel
            {
                CreatedAt = DateTime.Now,
                DueDate = DateTime.Now.AddDays(15),
                VariableSymbol = await InvoiceService.GetLastInvoiceVariableSymbol()
            };
            if (reservationId.HasValue)
            {
                var reservation = await ReservationService.GetById(reservationId.Value);
                model.OrderedItem = reservation.Flat.Address;
                model.Amount = (decimal)(reservation.EndDate.Date - reservation.StartDate.Date).TotalDays *
                               reservation.NightlyRate;
            }
        }
    }
}
