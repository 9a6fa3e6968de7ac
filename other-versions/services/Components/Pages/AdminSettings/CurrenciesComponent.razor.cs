/*
 * Code-behind for the currency editor. It lists currencies, loads one by id into a modal for
 * editing, then saves it as a create or an update. Afterwards it closes the modal and refreshes
 * the list.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.Currency;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class CurrenciesComponent
{
    protected override async Task OnInitializedAsync()
    {
        await LoadDataAsync();
    }

    private async Task EditAsync(int id)
    {
        // Fetches the currency by id before opening the modal, so the form is bound to the fetched
        // item.
        _itemToEdit = await CrudApi.GetByIdAsync(id);
        _isEditModalOpen = true;
    }

    private async Task SaveAsync()
    {
        _isLoading = true;
        try
        {
            // An Id of 0 creates a new currency, while a positive Id updates that currency.
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<CurrencyViewModel, CurrencyViewModel>(_itemToEdit);

            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            _isLoading = false;
        }
    }
}
