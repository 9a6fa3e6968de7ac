/*
 * Code-behind for the payment method editor. It shows the list, opens a modal on one method
 * fetched by id, and saves it by create or update. After saving it closes the modal and reloads
 * the list.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.Payment;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class PaymentMethodsComponent
{
    protected override async Task OnInitializedAsync()
    {
        await LoadDataAsync();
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
            // A method with Id 0 goes through CreateAsync, and one with a positive Id goes through
            // UpdateAsync.
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<PaymentMethodViewModel, PaymentMethodViewModel>(_itemToEdit);

            // Skipped when the save throws, leaving the modal open with the entered values.
            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            _isLoading = false;
        }
    }
}
