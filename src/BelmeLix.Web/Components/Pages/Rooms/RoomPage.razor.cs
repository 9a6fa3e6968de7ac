/*
 * Shows the rooms as a paged list with search, row options menus and delete confirmation. All
 * rooms are loaded from RoomService once when the page starts and kept in rooms. The list shown is
 * filteredRooms, which is either the same collection as rooms or a filtered copy built by
 * SearchRooms. VisibleRoomId records which row's options menu is open. Choosing delete stores the
 * room id and opens a modal, and CloseModal performs the deletion only when it gets true.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Domain.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.Rooms
{
    [Authorize]
    public partial class RoomPage: ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;
        [Inject]
        RoomService RoomService { get; set; } = null!;
        /// <summary>
        /// Stays null until OnInitializedAsync has loaded the rooms.
        /// </summary>
        ICollection<RoomViewModel>? rooms;
        string? searchTerm;
        private ICollection<RoomViewModel>? filteredRooms;
        private ElementReference optionsMenu;
        /// <summary>
        /// Ten rows per page, so 25 rooms give three pages.
        /// </summary>
        PaginationState paginationState = new PaginationState { ItemsPerPage = 10 };

        List<RoomType> RoomTypes = new List<RoomType>();
        List<RoomStatus> RoomStatuses = new List<RoomStatus>();
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "BL0005:Component parameter should not be set outside of its component.", Justification = "<Pending>")]
        private int? VisibleRoomId { get; set; } = null;

        private void NavigateToSettingRoomPage()
        {
            // Přesměrování na stránku pro správu typů a statusů pokojů
            NavigationManager.NavigateTo("/admin-nastaveni");
        }

        void ToggleOptions(int roomId)
        {
            // Toggling the open room closes its menu, while toggling another room moves the menu
            // there: with 3 open, ToggleOptions(5) gives 5 and ToggleOptions(3) gives null.
            VisibleRoomId = VisibleRoomId == roomId ? null : roomId;
        }

        void HandleFocusOut(FocusEventArgs e)
        {
            // Losing focus closes any open menu, whichever room it belongs to.
            VisibleRoomId = null;
            StateHasChanged();
        }

        private void EditRoom(int roomId)
        {
            NavigationManager.NavigateTo($"/spravovat-pokoj/{roomId}");
        }

        private void DeleteRoom(int roomId)
        {
            Console.WriteLine($"Mažu pokoj s ID: {roomId}");

            // Only records the id and shows the modal; the service call waits for CloseModal.
            OpenDeleteRoomConfirmation(roomId);
            VisibleRoomId = null;
        }

        void HideOptions(MouseEventArgs e)
        {
            // Clears the menu only when one is open and optionsMenu is bound to a rendered
            // element.
            if (VisibleRoomId != null && optionsMenu.Context != null)
            {
                VisibleRoomId = null;
            }
        }

        private bool isModalVisible = false;
        private int deleteRoomId;

        private void OpenDeleteRoomConfirmation(int roomId)
        {
            isModalVisible = true;
            deleteRoomId = roomId;
        }

        private async Task CloseModal(bool result)
        {
            // The room is looked up before result is checked, so the same object can be removed
            // from the local list after the service deletes it.
            var room = rooms.FirstOrDefault(r => r.Id == deleteRoomId);
            isModalVisible = false;
            if (result)
            {
                await RoomService.DeleteRoomAsync(deleteRoomId);
                rooms.Remove(room!);
                // Pointing filteredRooms back at rooms drops any active search after a delete.
                filteredRooms = rooms;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            rooms = await RoomService.GetRoomsAsync();
            filteredRooms = rooms;
        }

        void SearchRooms(ChangeEventArgs e)
        {
            searchTerm = e.Value.ToString();

            // A room matches when the term appears, ignoring case, in any text field or in the
            // string form of price or capacities; for example, "2" matches room number 12 or
            // MaxAdults 2.
            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                filteredRooms = rooms.Where(r =>
                    r.RoomNumber.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.Price.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.MaxAdults.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.MaxChildren.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.RoomTypeName.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.RoomStatusName.Contains(searchTerm, StringComparison.OrdinalIgnoreCase)
                ).ToList();
            }
            else
            {
                filteredRooms = rooms; // Pokud je hledaný výraz prázdný, zobraz všechny místnosti
            }
        }

        void NavigateToRoomDetail(int id)
        {
            NavigationManager.NavigateTo($"/pokoj/{id}");
        }

        void NavigateToAddRoom()
        {
            NavigationManager.NavigateTo("/vytvorit-pokoj");
        }

        void NavigateToUpdateRoom(int id)
        {
            NavigationManager.NavigateTo($"/spravovat-pokoj/{id}");
        }


    }
}
