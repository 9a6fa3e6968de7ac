/*
 * Form for creating a review tied to an invoice, or editing an existing one. On load it sets up a
 * default score for each of 20 categories. In edit mode it replaces those defaults with the stored
 * invoice and scores, and an unknown id returns the user to the review list. Submit validates the
 * form, requires an invoice id, then updates or creates the review and opens the detail route.
 * RoomsSelection loads the room picked in a dropdown.
 */
using BelmeLix.Application.ViewModels.Employee;
using BelmeLix.Application.ViewModels.Invoice;
using BelmeLix.Application.ViewModels.Review;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Application.ViewModels.Task;
using BelmeLix.Web.Services.Abstraction;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelmeLix.Web.Components.Pages.Review;

[Authorize]
[Route("/spravovat-recenzi/{reviewId:int}")]
[Route("/vytvorit-recenzi")]
public partial class ReviewManagePage : ComponentBase
{
    /// <summary>
    /// Null on "/vytvorit-recenzi" (create mode); set on "/spravovat-recenzi/{reviewId}" (edit
    /// mode).
    /// </summary>
    [Parameter] public int? reviewId { get; set; } // Parameter for id

    protected override async Task OnInitializedAsync()
    {
        var totalCategories = 20;

        review = new UpdateReviewViewModel();
        review.Options = new Dictionary<int, int>();

        // Keys 1 to 20 each start at 100, so a new review begins with every category at full
        // score, for example key 7 → 100.
        for (int i = 1; i <= totalCategories; i++) {
            review.Options.Add(i, 100);
        }

        StateHasChanged();

        if (reviewId.HasValue)
        {
            var existReview = await ReviewUiService.ReadOne((int)reviewId);
            if (existReview == null)
            {
                NavigationManager.NavigateTo($"/recenze");
                StateHasChanged();
                return;
            }

            // The model is rebuilt, dropping the defaults; Options is then replaced by the stored
            // map, so categories missing from the stored review are missing here too.
            review = new UpdateReviewViewModel
            {
                InvoiceId = existReview.Invoice.Id

            };

            review.InvoiceId = existReview.Invoice.Id;
            invoice = existReview.Invoice;
            review.Options = existReview.Options;

            StateHasChanged();
        }

        base.OnInitialized();
    }

    private async void Submit(EditContext context)
    {
        if (context.Validate())
        {
            SubmitLoading = true;
            StateHasChanged();

            if (reviewId.HasValue)
            { // Page in edit mode

                // Without an invoice id the handler stops here, before any service call.
                if (review.InvoiceId == null) { SubmitLoading = false; StateHasChanged(); return; }

                var res = await ReviewUiService.UpdateOne((int)reviewId, review);

                if (res != null)
                {
                    Snackbar.Add("Recenze úspěšně upravena!", Severity.Success);
                    // The detail route is built from the invoice id, not from reviewId.
                    NavigationManager.NavigateTo($"/recenze/{review.InvoiceId}");
                }
                else
                {
                    Snackbar.Add("Nepodařilo se upravit recenci", Severity.Error);
                }
            }
            else
            { // Page in create mode
                if(review.InvoiceId == null) { SubmitLoading = false; StateHasChanged(); return; }

                var res = await ReviewUiService.CreateOne(review);

                if (res != null)
                {
                    Snackbar.Add("Nová recenze úspěšně vytvořena!", Severity.Success);
                    NavigationManager.NavigateTo($"/recenze/{review.InvoiceId}");
                }
                else
                {
                    Snackbar.Add("Nepodařilo se vytvořit novou recenzi", Severity.Error);
                }
            }

            SubmitLoading = false;
            StateHasChanged();

        }
        else
        {
            // Validation failed
        }
    }

    private async Task RoomsSelection(ChangeEventArgs e)
    {
        // A value that is not a number, such as an empty choice, and an id the service cannot find
        // both leave an empty RoomViewModel.
        if (int.TryParse(e.Value?.ToString(), out int selectedRoomId))
        {
            selectedRoom = await RoomUiService.ReadOne(selectedRoomId) ?? new RoomViewModel();
        }
        else
        {
            selectedRoom = new RoomViewModel();
        }
    }
}
