/*
 * Code-behind for the amenity list editor. It loads the list on start, fetches a single amenity
 * into an edit modal, and on save creates or updates it. After a successful save it closes the
 * modal and reloads the list.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.Amenity;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class AmenitiesComponent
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
            // An Id above zero is treated as an existing amenity to update; zero or below means a
            // new one to create.
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<AmenityViewModel, AmenityViewModel>(_itemToEdit);

            // Reached only when the API call succeeds; if it throws, the modal stays open and the
            // finally block still clears the loading flag.
            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            _isLoading = false;
        }
    }
}
