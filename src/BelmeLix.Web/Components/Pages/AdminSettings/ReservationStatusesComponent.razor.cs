/*
 * Code-behind for the reservation status editor. On start it fills _items directly from
 * GetAllAsync. Editing loads one status into a modal, and saving creates or updates it, then
 * refreshes through LoadDataAsync.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class ReservationStatusesComponent
{
    protected override async Task OnInitializedAsync()
    {
        _items = await CrudApi.GetAllAsync();
    }

    private async Task EditAsync(int id)
    {
        _itemToEdit = await CrudApi.GetByIdAsync(id);
        _isEditModalOpen = true;
    }

    private async Task SaveAsync()
    {
        _isLoading = true;
        try
        {
            // Id above zero means update; otherwise the status is created.
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<ReservationStatusViewModel, ReservationStatusViewModel>(_itemToEdit);

            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            // Cleared in finally so a failed save does not leave the loading state set.
            _isLoading = false;
        }
    }
}
