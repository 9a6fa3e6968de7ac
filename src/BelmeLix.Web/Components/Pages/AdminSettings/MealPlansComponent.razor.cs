/*
 * Code-behind for the meal plan editor. It loads meal plans on start, edits a fetched plan in a
 * modal, and saves it as new or existing by its Id. It then closes the modal and reloads the list.
 */
using BelmeLix.Application;
using BelmeLix.Application.Interfaces.Api;
using BelmeLix.Application.ViewModels.MealPlan;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public partial class MealPlansComponent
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
            // Positive Ids update an existing plan; any other Id creates one, with the same view
            // model type for input and result.
            if (_itemToEdit.Id > 0)
                await CrudApi.UpdateAsync(_itemToEdit);
            else
                await CrudApi.CreateAsync<MealPlanViewModel, MealPlanViewModel>(_itemToEdit);

            _isEditModalOpen = false;
            await LoadDataAsync();
        }
        finally
        {
            _isLoading = false;
        }
    }
}
