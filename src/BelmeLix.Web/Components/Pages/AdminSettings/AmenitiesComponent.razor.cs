/*
 * Admin page logic that loads amenities through AmenityService, keeps a full list and a
 * search-filtered list for the grid, and uses one form model for both creating and editing.
 * EditAmenity puts an existing item into the form and sets editMode, so the next submit updates
 * rather than creates. Each submit then resets the form to a new empty model.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Amenity;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
    public partial class AmenitiesComponent : ComponentBase
    {
        [Inject]
        private AmenityService AmenityService { get; set; } = default!;

        private List<AmenityViewModel> amenities = new();
        private List<AmenityViewModel> filteredAmenities = new();
        private AmenityViewModel currentAmenity = new AmenityViewModel();
        /// <summary>
        /// The grid bound to this state shows five amenities per page.
        /// </summary>
        private PaginationState paginationState = new PaginationState { ItemsPerPage = 5 };
        private bool editMode = false;
        private string searchTerm;

        protected override async Task OnInitializedAsync()
        {
            await LoadAmenities();
            // Both lists share one instance here, so the Add after a create lands in both while
            // no search is active.
            filteredAmenities = amenities;
        }

		void SearchAmenities(ChangeEventArgs e)
		{
            searchTerm = e.Value.ToString();
            if (string.IsNullOrEmpty(searchTerm))
            {
                filteredAmenities = amenities;
            }
            else
            {
                // Matching ignores case and finds the term anywhere in the name, so "wi" matches
                // "WiFi".
                filteredAmenities = amenities.Where(x => x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        private async Task HandleAmenitySubmit()
        {
            if (editMode)
            {
                await AmenityService.UpdateAmenityAsync(currentAmenity);
                currentAmenity = new AmenityViewModel();
                editMode = false;
            }
            else
            {
                await AmenityService.CreateAmenityAsync(currentAmenity);
                // A search result is a separate list, so a created amenity joins the full list
                // too and stays when the search changes.
                filteredAmenities.Add(currentAmenity);
                // With no search active, both fields hold one list, and a second Add would list
                // the new amenity twice.
                if (!ReferenceEquals(filteredAmenities, amenities))
                {
                    amenities.Add(currentAmenity);
                }
                currentAmenity = new AmenityViewModel();
            }
        }

        private async Task LoadAmenities()
        {
            amenities = await AmenityService.GetAmenitiesAsync();
        }

        private void EditAmenity(AmenityViewModel amenity)
        {
            // The form gets the listed instance itself, so edits show in the grid before the
            // update is saved.
            currentAmenity = amenity;
            editMode = true;
        }

        private async Task DeleteAmenity(int id)
        {
            var amenity = amenities.FirstOrDefault(x => x.Id == id);
            await AmenityService.DeleteAmenityAsync(id);
            amenities.Remove(amenity);
            // After a delete the grid shows the full list again, even if a search term is still
            // set.
            filteredAmenities = amenities;
        }
    }
}
