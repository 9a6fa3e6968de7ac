/*
 * Shows one reservation and guards two dialogs: confirming an invoice needs the Accountant
 * permission, and removing an extra service needs the Receptionist permission. Each open method
 * checks first and, on failure, warns and stops. Otherwise it stores the id and shows a
 * warning-style question; the close methods reset the id to null.
 */
using AutoMapper;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Domain.Enums;
using BelmeLix.Web.Services;
using BelmeLix.Web.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Reservations;

[Route("/rezervace/{id:int}")]
partial class ReservationDetailPage : ComponentBase
{
    [Parameter] public int Id { get; set; } = 0;

    protected override async Task OnInitializedAsync() =>
        _reservation = await ReservationService.GetDetailAsync(Id);

    private async Task OpenConfirmModalAsync(int invoiceId)
    {
        if (!await _identityService.CheckPermissionsAsync(EmployeeRole.Accountant))
        {
            await _toastService.ShowToastAsync(ToastConsts.FORBIDDEN_MESSAGE, ToastType.Warning);
            // Returning here leaves _confirmId unchanged.
            return;
        }

        _confirmId = invoiceId;
        // The message embeds HTML strong tags around the invoice number.
        await _toastService.ShowMessageAsync($"Opravdu si přejete potvrdit fakturu <strong>#{invoiceId}</strong>?",
            ToastType.Warning);
    }
    
    private void CloseConfirmModal() => _confirmId = null;

    /// <summary>
    /// The service id is shown in the message as its number, prefixed with #.
    /// </summary>
    private async Task OpenModalDeleteServiceAsync(int serviceId)
    {
        if (!await _identityService.CheckPermissionsAsync(EmployeeRole.Receptionist))
        {
            await _toastService.ShowToastAsync(ToastConsts.FORBIDDEN_MESSAGE, ToastType.Warning);
            return;
        }

        _deleteId = serviceId;
        await _toastService.ShowMessageAsync(
            $"Opravdu si přejete natrvalo odstranit doplňkovou službu <strong>#{serviceId}</strong>?",
            ToastType.Warning);
    }

    private void CloseModalDeleteService() => _deleteId = null;
}
