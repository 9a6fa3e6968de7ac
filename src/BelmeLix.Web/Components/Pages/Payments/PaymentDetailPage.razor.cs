using Microsoft.AspNetCore.Components;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;

namespace BelmeLix.Web.Components.Pages.Payments;

/// <summary>
/// Code-behind komponenta pro detail platby.
/// </summary>
[Route("/platba/{Id:guid}")]
public partial class PaymentDetailPage : ComponentBase
{
    [Parameter] public Guid Id { get; set; }

    [Inject] IPaymentService PaymentService { get; set; } = null!;

    DetailPaymentViewModel? payment;

    /// <inheritdoc />
    /// <remarks>
    /// Načte platbu podle <see cref="Id"/> při inicializaci komponenty.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        payment = await PaymentService.GetById(Id);
    }
}
