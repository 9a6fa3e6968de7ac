/*
 * Code-behind for the insurance company editor. It loads the list, edits one fetched company in a
 * modal, and saves it by create or update. After the save it refreshes the list.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.InsuranceCompany;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class InsuranceCompaniesComponent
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
        // Set before the API call and cleared in finally, so the loading state ends whether the
        // save succeeds or throws.
        _isLoading = true;
        try
        {
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<InsuranceCompanyViewModel, InsuranceCompanyViewModel>(_itemToEdit);

            _isEditModalOpen = false;
            // Reloads after closing the modal so the grid shows the saved company, including any
            // newly created row.
            await LoadDataAsync();
        }
        finally
        {
            _isLoading = false;
        }
    }
}
