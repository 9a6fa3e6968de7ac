/*
 * Confirmation dialog whose visibility, text and action label come from the parent; HandleClose
 * sends the user's choice back as a bool through OnClose.
 */
using Microsoft.AspNetCore.Components;

namespace BelmeLix.Web.Components.Pages.Modals;

public partial class DeleteModal : ComponentBase
{
    [Parameter] public string Title { get; set; }
    [Parameter] public string Message { get; set; }
    [Parameter] public EventCallback<bool> OnClose { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public string ActionType { get; set; }
    
    private async Task HandleClose(bool result) => await OnClose.InvokeAsync(result);
}
