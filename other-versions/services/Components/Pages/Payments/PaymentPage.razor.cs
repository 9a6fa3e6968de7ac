using Microsoft.AspNetCore.Components;
using BelmeLix.Application.Interfaces;
using BelmeLix.Application.ViewModels.Payment;

namespace BelmeLix.Web.Components.Pages.Payments;

/// <summary>
/// Code-behind komponenta pro stránku seznamu plateb.
/// </summary>
[Route("/platby")]
public partial class PaymentPage : ComponentBase
{
    [Inject] IPaymentService PaymentService { get; set; } = null!;

    List<PaymentViewModel> payments = new();

    /// <inheritdoc />
    /// <remarks>
    /// Načte všechny platby při inicializaci komponenty.
    /// </remarks>
    protected override async Task OnInitializedAsync()
    {
        payments = await PaymentService.GetAll();
    }

    /// <summary>
    /// Zpracuje potvrzení smazání platby z modálního okna.
    /// </summary>
    /// <param name="result">
    /// <c>true</c> pokud uživatel potvrdil smazání, jinak <c>false</c>.
    /// </param>
    /// <returns>Asynchronní <see cref="Task"/>.</returns>
    public async Task OnConfirmTask(bool result)
    {
        if (!result) return;
        StateHasChanged();
    }
}
