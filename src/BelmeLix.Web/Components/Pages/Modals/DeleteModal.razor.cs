using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Modals;

/// <summary>
/// Modální dialog pro potvrzení odstranění záznamu.
/// </summary>
public partial class DeleteModal : ComponentBase
{
    /// <summary>
    /// Nadpis modálního okna.
    /// </summary>
    [Parameter] public string Title { get; set; } = null!;

    /// <summary>
    /// Text potvrzovací zprávy.
    /// </summary>
    [Parameter] public string? Message { get; set; }

    /// <summary>
    /// Callback volán s potvrzením stavu po zavření modálu.
    /// </summary>
    [Parameter] public EventCallback<bool> OnClose { get; set; }

    /// <summary>
    /// Viditelnost modálního okna.
    /// </summary>
    [Parameter] public bool IsVisible { get; set; } = false;

    /// <summary>
    /// Název akce na tlačítku potvrzení.
    /// </summary>
    [Parameter] public string? ActionType { get; set; }

    /// <summary>
    /// Uzavře modal a předá výsledek potvrzení přes <see cref="OnClose"/>.
    /// </summary>
    /// <param name="result">
    /// <c>true</c> pokud uživatel potvrdil akci, jinak <c>false</c> (storno).
    /// </param>
    /// <returns>Asynchronní <see cref="Task"/>.</returns>
    public async Task Close(bool result)
    {
        await OnClose.InvokeAsync(result);
    }
}
