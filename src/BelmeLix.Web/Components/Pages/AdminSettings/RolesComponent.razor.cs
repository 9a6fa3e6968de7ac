/*
 * Code-behind for the role editor, keyed by string ids. On start it fills _items from GetAllAsync.
 * Editing fetches a role into a modal, and saving creates or updates it before refreshing through
 * LoadDataAsync.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.Role;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class RolesComponent
{
    protected override async Task OnInitializedAsync()
    {
        _items = await CrudApi.GetAllAsync();
    }

    private async Task EditAsync(string id)
    {
        _itemToEdit = await CrudApi.GetByIdAsync(id);
        _isEditModalOpen = true;
    }

    private async Task SaveAsync()
    {
        _isLoading = true;
        try
        {
            // A null or empty Id marks a new role to create; any other string updates the existing
            // role.
            if (!string.IsNullOrEmpty(_itemToEdit.Id))
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<RoleViewModel, RoleViewModel>(_itemToEdit);

            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            // Runs even when the save throws, so the loading flag is always reset.
            _isLoading = false;
        }
    }
}
