/*
 * Shows one customer's details and reservations as a Blazor page, building its markup by hand with
 * RenderTreeBuilder instead of Razor. OnInitializedAsync loads the customer and their reservations
 * using the route Id. BuildRenderTree shows a spinner until the customer is set, then a details
 * card and a paged QuickGrid of reservations. Deleting goes through DeleteModal: a button raises a
 * visibility flag, and the modal's OnClose callback reports whether to delete, which then returns
 * the user to the customer list. Every element carries the scope attribute, so style rules that
 * select on it match this page's markup.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Application.ViewModels;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelmeLix.Web.Components.Pages.Customers
{
    /// <summary>
    /// The int constraint means only numeric path segments reach this page, so Id is always a
    /// parsed integer.
    /// </summary>
    [Authorize]
    [Route("/zakaznik/{Id:int}")]
    [CustomerDetailPage.InteractiveServerRenderModeAttribute]
    public class CustomerDetailPage : ComponentBase
    {
        /// <summary>
        /// Added with no value to every element and to every raw markup string below, because
        /// hand-built markup does not get it added automatically.
        /// </summary>
        private const string ScopeAttribute = "b-0sx7bpvxhx";

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private ReservationService ReservationService { get; set; }

        [Inject]
        private CustomerService CustomerService { get; set; }

        /// <summary>
        /// Bound from the route, and used for loading, deleting and the edit and new-reservation
        /// links, instead of customer.Id.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

		/// <summary>
		/// Filled by GetCustomerById in OnInitializedAsync; BuildRenderTree treats null as still
		/// loading.
		/// </summary>
		[SupplyParameterFromForm]
        private DetailCustomerViewModel customer { get; set; }
        /// <summary>
        /// After loading, this field and filteredReservations point to the same list instance, and
        /// the grid reads only filteredReservations.
        /// </summary>
        private List<ReservationViewModel> reservations = new();
        private List<ReservationViewModel> filteredReservations = new();
        /// <summary>
        /// The grid and the Paginator receive this same object, so page changes in one are seen by
        /// the other; with 10 per page, 23 reservations give 3 pages.
        /// </summary>
        private PaginationState paginationState = new PaginationState { ItemsPerPage = 10 };
        /// <summary>
        /// Passed to DeleteModal as IsVisible; OpenDeleteConfirmation sets it and HandleModalClose
        /// clears it.
        /// </summary>
        private bool isDeleteModalVisible = false;

        /// <summary>
        /// Sequence numbers are fixed literals so the diff can match elements across renders;
        /// regions give each helper its own numbering, so helpers can restart at 0 without
        /// clashing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container mt-4");
            builder.AddAttribute(2, ScopeAttribute);
            // The spinner shows only while customer is null. The property starts null and is then
            // replaced by whatever GetCustomerById returns.
            if (customer == null)
            {
                builder.AddMarkupContent(3,
                    $"<div class=\"text-center mt-5\" {ScopeAttribute}>" +
                    $"<div class=\"spinner-border text-primary\" role=\"status\" {ScopeAttribute}><span class=\"sr-only\" {ScopeAttribute}></span></div>" +
                    $"<p class=\"mt-3\" {ScopeAttribute}>Načítám podrobnosti o zákazníkovi...</p></div>");
            }
            else
            {
                // Without the regions, the helpers' sequence numbers starting at 0 would collide
                // with those used in this method.
                builder.OpenRegion(4);
                BuildCustomerCard(builder);
                builder.CloseRegion();

                builder.OpenRegion(5);
                BuildReservationsCard(builder);
                builder.CloseRegion();
            }
            builder.CloseElement();

            // The modal sits outside the container and outside the if, so it is part of the tree
            // even while the spinner shows; only the flag decides whether it appears.
            builder.OpenComponent<DeleteModal>(6);
            builder.AddComponentParameter(7, "IsVisible", isDeleteModalVisible);
            builder.AddComponentParameter(8, "OnClose", EventCallback.Factory.Create<bool>(this, HandleModalClose));
            builder.AddComponentParameter(9, "ActionType", "DeleteCustomer");
            builder.AddComponentParameter(10, "Title", "Smazání zákazníka");
            builder.CloseComponent();
        }

        /// <summary>
        /// Assumes customer is not null, which holds because it is called only from the else branch
        /// of BuildRenderTree.
        /// </summary>
        private void BuildCustomerCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card border-0 shadow-sm");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            builder.AddAttribute(5, ScopeAttribute);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex justify-content-between align-items-center mb-4");
            builder.AddAttribute(8, ScopeAttribute);
            builder.OpenElement(9, "h3");
            builder.AddAttribute(10, ScopeAttribute);
            builder.AddContent(11, customer.FirstName);
            builder.AddContent(12, " ");
            builder.AddContent(13, customer.LastName);
            builder.AddContent(14, " ");
            builder.OpenElement(15, "small");
            builder.AddAttribute(16, "class", "text-muted");
            builder.AddAttribute(17, ScopeAttribute);
            builder.AddContent(18, "#");
            builder.AddContent(19, customer.Id);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex gap-2");
            builder.AddAttribute(22, ScopeAttribute);
            // The lambda captures the route Id, so the edit link points to the same id the page
            // loaded.
            AddButton(builder, 23, "btn btn-outline-primary", () => NavigateToUpdateCustomer(Id), "Upravit zákazníka");
            AddButton(builder, 24, "btn btn-success", NavigateToAddReservation, "+ Přidat rezervaci");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "row");
            builder.AddAttribute(27, ScopeAttribute);
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-md-6");
            builder.AddAttribute(30, ScopeAttribute);
            builder.AddMarkupContent(31, $"<h5 {ScopeAttribute}>Osobní informace</h5>");
            builder.OpenElement(32, "ul");
            builder.AddAttribute(33, "class", "list-unstyled");
            builder.AddAttribute(34, ScopeAttribute);
            // Each row gets its own outer sequence number; AddLabeledValue opens a region so its
            // inner numbers can repeat.
            AddLabeledValue(builder, 35, "li", "Jméno", $"{customer.FirstName} {customer.LastName}");
            AddLabeledValue(builder, 36, "li", "Číslo dokumentu", customer.DocumentNumber);
            AddLabeledValue(builder, 37, "li", "Místo narození", customer.PlaceOfBirth);
            // ToShortDateString formats with the current culture, so the date layout follows the
            // server thread's culture.
            AddLabeledValue(builder, 38, "li", "Datum narození", customer.DateOfBirth.ToShortDateString());
            AddLabeledValue(builder, 39, "li", "Datum vydání", customer.DateOfIssue.ToShortDateString());
            AddLabeledValue(builder, 40, "li", "Datum expirace", customer.DateOfExpiry.ToShortDateString());
            AddLabeledValue(builder, 41, "li", "Rodné číslo", customer.PersonalIdentificationNumber);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "col-md-6");
            builder.AddAttribute(44, ScopeAttribute);
            builder.AddMarkupContent(45, $"<h5 {ScopeAttribute}>Kontaktní informace</h5>");
            builder.OpenElement(46, "ul");
            builder.AddAttribute(47, "class", "list-unstyled");
            builder.AddAttribute(48, ScopeAttribute);
            AddLabeledValue(builder, 49, "li", "Národnost", customer.Nationality);
            AddLabeledValue(builder, 50, "li", "Telefon", customer.Phone);
            AddLabeledValue(builder, 51, "li", "Email", customer.Email);
            AddLabeledValue(builder, 52, "li", "Adresa", customer.Address);
            AddLabeledValue(builder, 53, "li", "Město", customer.City);
            AddLabeledValue(builder, 54, "li", "PSČ", customer.PostalCode);
            AddLabeledValue(builder, 55, "li", "Země", customer.Country);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "row mt-4");
            builder.AddAttribute(58, ScopeAttribute);
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "col-md-6");
            builder.AddAttribute(61, ScopeAttribute);
            // Passed as object with no formatting, unlike the dates above, so it renders in its
            // type's default string form.
            AddLabeledValue(builder, 62, "p", "Vytvořeno", customer.CreatedAt);
            builder.CloseElement();
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "col-md-6");
            builder.AddAttribute(65, ScopeAttribute);
            AddLabeledValue(builder, 66, "p", "Aktualizováno", customer.UpdatedAt);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "d-flex gap-3 mt-4");
            builder.AddAttribute(69, ScopeAttribute);
            AddButton(builder, 70, "btn btn-danger flex-grow-1", OpenDeleteConfirmation, "Smazat zákazníka");
            AddButton(builder, 71, "btn btn-outline-secondary flex-grow-1", NavigateToCustomers, "Zpět na seznam");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The in-memory list is wrapped with AsQueryable, so QuickGrid sorts and pages it with
        /// LINQ in memory; the wrapper is rebuilt on each render from filteredReservations.
        /// </summary>
        private void BuildReservationsCard(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card border-0 shadow-sm mt-5");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddMarkupContent(6, $"<h4 {ScopeAttribute}>Rezervace</h4>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "table-responsive-lg");
            builder.AddAttribute(9, ScopeAttribute);

            builder.OpenComponent<QuickGrid<ReservationViewModel>>(10);
            builder.AddComponentParameter(11, "Items", filteredReservations.AsQueryable());
            builder.AddComponentParameter(12, "Pagination", paginationState);
            builder.AddComponentParameter(13, "Class", "w-100");
            // The method group is cast to RenderFragment so the grid calls BuildReservationColumns
            // to declare its columns.
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)BuildReservationColumns);
            builder.CloseComponent();

            builder.OpenComponent<Paginator>(15);
            builder.AddComponentParameter(16, "State", paginationState);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Column order here is the order of the grid's columns; sequence numbers 0 to 12 are
        /// unique within this fragment.
        /// </summary>
        private void BuildReservationColumns(RenderTreeBuilder builder)
        {
            AddPropertyColumn(builder, 0, "Zákazník", x => x.CustomerName);
            // The dates are shown as short dates and sorted as dates.
            AddPropertyColumn(builder, 1, "Check-In", x => DateOnly.FromDateTime(x.CheckIn));
            // Converted like Check-In, so only the date part is shown and compared.
            AddPropertyColumn(builder, 2, "Check-Out", x => DateOnly.FromDateTime(x.CheckOut));
            AddPropertyColumn(builder, 3, "Pokoj", x => x.RoomNumber);

            builder.OpenComponent<TemplateColumn<ReservationViewModel>>(4);
            builder.AddComponentParameter(5, "Title", "Cena");
            builder.AddComponentParameter(6, "Sortable", true);
            // A template column has no Property to sort on, so SortBy supplies one, on the numeric
            // TotalPrice instead of the formatted text.
            builder.AddComponentParameter(7, "SortBy", GridSort<ReservationViewModel>.ByDescending(x => x.TotalPrice));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment<ReservationViewModel>)RenderPrice);
            builder.CloseComponent();

            AddPropertyColumn(builder, 9, "Status", x => x.ReservationStatusName);

            builder.OpenComponent<TemplateColumn<ReservationViewModel>>(10);
            builder.AddComponentParameter(11, "Title", "Akce");
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment<ReservationViewModel>)RenderActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// TProp is inferred from the lambda, so one helper serves string, date and number columns;
        /// the region isolates the fixed inner numbers 0 to 3.
        /// </summary>
        private static void AddPropertyColumn<TProp>(RenderTreeBuilder builder, int sequence, string title, Expression<Func<ReservationViewModel, TProp>> property)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<PropertyColumn<ReservationViewModel, TProp>>(0);
            builder.AddComponentParameter(1, "Title", title);
            builder.AddComponentParameter(2, "Property", property);
            builder.AddComponentParameter(3, "Sortable", true);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it uses only its argument. The "0.00" format always shows two decimals
        /// with the current culture's separator: a TotalPrice of 1250.5 with symbol "EUR" gives
        /// "1250.50 EUR" or "1250,50 EUR", depending on culture.
        /// </summary>
        private static RenderFragment RenderPrice(ReservationViewModel reservation) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, ScopeAttribute);
            if (reservation.CurrencySymbol != null)
            {
                // The two branches use different sequence numbers, so the diff treats a change
                // between them as replacing the text node.
                builder.AddContent(2, $"{reservation.TotalPrice:0.00} {reservation.CurrencySymbol}");
            }
            else
            {
                // A null symbol shows just the number, without a trailing space.
                builder.AddContent(3, $"{reservation.TotalPrice:0.00}");
            }
            builder.CloseElement();
        };

        /// <summary>
        /// Not static because the click callback is bound to this component; the lambda captures
        /// this row's reservation, so each button opens its own reservation.
        /// </summary>
        private RenderFragment RenderActions(ReservationViewModel reservation) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-inline-flex gap-2");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", "btn text-primary");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToReservationDetail(reservation.Id)));
            builder.AddAttribute(6, ScopeAttribute);
            builder.AddMarkupContent(7, $"<i class=\"bi bi-search\" {ScopeAttribute}></i>");
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// The label goes into raw markup while the value goes through AddContent, which renders it
        /// as encoded text; a null value leaves nothing after the label.
        /// </summary>
        private static void AddLabeledValue(RenderTreeBuilder builder, int sequence, string elementName, string label, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, elementName);
            builder.AddAttribute(1, ScopeAttribute);
            builder.AddMarkupContent(2, $"<strong {ScopeAttribute}>{label}:</strong> ");
            builder.AddContent(3, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Creating the EventCallback with this as receiver makes the component re-render after the
        /// handler runs, which is what lets a flag change show up.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, Action onClick, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(3, ScopeAttribute);
            builder.AddContent(4, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Only raises the flag; the re-render that follows the click passes IsVisible true to
        /// DeleteModal.
        /// </summary>
        private void OpenDeleteConfirmation()
        {
            isDeleteModalVisible = true;
        }
        /// <summary>
        /// Deletion happens before the flag is cleared. On success, DeleteCustomer navigates away,
        /// so the flag reset matters when the user cancels or the delete fails.
        /// </summary>
        private async Task HandleModalClose(bool result)
        {
            // False means the user declined, so nothing is deleted and only the flag is cleared.
            if (result)
            {
                try
                {
                    await DeleteCustomer();
                }
                catch (DbUpdateException)
                {
                    // The customer stays, and so does the user on this page.
                }
            }
            // Also runs when deletion threw DbUpdateException, closing the modal and leaving the
            // details as they were.
            isDeleteModalVisible = false;
        }
        /// <summary>
        /// If the first call yields, the page renders once with the spinner and again after both
        /// loads finish. If GetCustomerById returns null, the spinner stays.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            customer = await CustomerService.GetCustomerById(Id);
            reservations = await ReservationService.GetReservationsByCustomerIdAsync(Id);
            // Both fields then refer to one list, so a change through either field is seen through
            // the other.
            filteredReservations = reservations;
        }

        /// <summary>
        /// Navigation happens only after the delete finishes; if the delete throws, the exception
        /// skips navigation and reaches HandleModalClose.
        /// </summary>
        private async Task DeleteCustomer()
        {
            await CustomerService.DeleteCustomer(Id);
            NavigateToCustomers();

        }
        private void NavigateToCustomers()
        {
            NavigationManager.NavigateTo("/zakaznici");
        }

        /// <summary>
        /// The id comes from the grid row, not from this page's route.
        /// </summary>
        private void NavigateToReservationDetail(int id)
        {
            NavigationManager.NavigateTo($"/rezervace/{id}");
        }

        /// <summary>
        /// This page's Id is put in the path, so the new reservation is tied to this customer.
        /// </summary>
        private void NavigateToAddReservation()
        {
            NavigationManager.NavigateTo($"/vytvorit-rezervaci/zakaznik/{Id}");
        }

        /// <summary>
        /// Called with the route Id from the edit button.
        /// </summary>
        private void NavigateToUpdateCustomer(int id)
        {
            NavigationManager.NavigateTo($"/spravovat-zakaznika/{id}");
        }

        /// <summary>
        /// Supplies the InteractiveServer render mode through the class attribute above. Without
        /// interactivity, the buttons' onclick handlers and the grid's sorting and paging would not
        /// run.
        /// </summary>
        private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}
