/*
 * Backs a Blazor page that shows reviews in a paged grid, with text search, a per-row options menu
 * and a confirmed delete. OnInitializedAsync loads every review once into reviews, and
 * filteredReviews holds what the grid shows; search and delete replace it. Deleting takes two
 * steps: OpenDeleteConfirmation records the id and shows the modal, then HandleModalClose acts on
 * the modal's result.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Review
{
    [Authorize]
    [Route("/recenze")]
    public partial class ReviewPage : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;
        [Inject]
        private ReviewService ReviewService { get; set; } = default!;

        /// <summary>
        /// Null until initialization finishes, then never null, because a null result becomes an
        /// empty list.
        /// </summary>
        private List<ReviewViewModel>? reviews;
        private List<ReviewViewModel> filteredReviews = [];
        private string? searchTerm = "";
        private PaginationState paginationState = new() { ItemsPerPage = 20 };
        private bool isDeleteModalVisible = false;

        private int deleteReviewId;
        /// <summary>
        /// Zero means no options menu is open, so toggling the same id twice closes it.
        /// </summary>
        private int VisibleReviewId { get; set; }

        private ElementReference optionsMenu;
        private void OpenDeleteConfirmation(int reviewId)
        {
            isDeleteModalVisible = true;
            deleteReviewId = reviewId;
        }
        private async Task HandleModalClose(bool result)
        {
            var review = reviews?.FirstOrDefault(r => r.Id == deleteReviewId);
            if (result && review is not null)
            {
                await ReviewService.DeleteReviewAsync(review.Id);
                reviews?.Remove(review);
                // Resets the grid to the full list, so an active search filter stops applying even
                // though searchTerm keeps its text.
                filteredReviews = reviews!;
            }
            isDeleteModalVisible = false;
        }
        private void ToggleOptions(int reviewId)
        {
            VisibleReviewId = VisibleReviewId == reviewId ? 0 : reviewId;
        }
        private void HideOptions(MouseEventArgs e)
        {
            // Closes only when a menu is open and the reference is bound to a rendered element.
            if (VisibleReviewId != 0 && optionsMenu.Context != null)
            {
                VisibleReviewId = 0;
            }
        }
        private void SearchReviews(ChangeEventArgs e)
        {
            searchTerm = e.Value?.ToString();

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // A review matches when the term appears case-insensitively in any listed field's
                // text, so "4" matches rating 4 and id 14 alike.
                filteredReviews = [.. reviews!.Where(r =>
                    r.Id.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.RoomNumber.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.CustomerName.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.Rating.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.Comment.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    r.CreatedAt.ToShortDateString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase))];
            }
            else
            {
                // An empty or whitespace term shows the same list instance as reviews, not a copy.
                filteredReviews = reviews!;
            }
        }

        protected override async Task OnInitializedAsync()
        {
            reviews = await ReviewService.GetReviewsAsync() ?? [];
            filteredReviews = reviews;
        }

        private void NavigateToReviewDetail(int id)
        {
            NavigationManager.NavigateTo($"/recenze/{id}");
        }

        private void NavigateToAddReview()
        {
            NavigationManager.NavigateTo("/vytvorit-recenzi");
        }

        private void NavigateToUpdateReview(int id)
        {
            NavigationManager.NavigateTo($"/spravovat-recenzi/{id}");
        }
    }
}
