/*
 * Shows the signed-in user a searchable, paged and sortable customer list, built directly with
 * RenderTreeBuilder calls. OnInitializedAsync loads every customer once through CustomerService
 * into customers and points filteredCustomers at the same list. The search input narrows
 * filteredCustomers in memory, and QuickGrid pages and sorts whatever that list holds. Each row
 * has a detail button and a three-dots button that opens a per-row menu tracked by
 * VisibleCustomerId; a mousedown anywhere on the container closes that menu. Choosing delete
 * stores the id and shows DeleteModal, and the modal's OnClose result decides whether
 * HandleModalClose deletes through the service and drops the row locally.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Customer;
using BelmeLix.Web.Components.Pages.Modals;
using System.Linq;
using System.Linq.Expressions;

namespace BelmeLix.Web.Components.Pages.Customers
{
    /// <summary>
    /// Requires an authenticated user, answers at /zakaznici and uses the nested attribute's render
    /// mode, so the page runs interactively over a server circuit and is not prerendered.
    /// </summary>
    [Authorize]
    [Route("/zakaznici")]
    [CustomerPage.InteractiveServerWithoutPrerenderingAttribute]
    public class CustomerPage : ComponentBase
    {
        /// <summary>
        /// Passed to DeleteModal as IsVisible; OpenDeleteConfirmation sets it and HandleModalClose
        /// clears it.
        /// </summary>
        private bool isDeleteModalVisible = false;
        /// <summary>
        /// Id picked from a row menu, held while the modal is open and read back in
        /// HandleModalClose.
        /// </summary>
        private int customerIdToDelete;
        /// <summary>
        /// Full list from the service; null only until loading finishes, which is what
        /// BuildRenderTree tests to show the spinner.
        /// </summary>
        private List<CustomerViewModel>? customers;
        /// <summary>
        /// What the grid shows: either the same list object as customers (no search term) or a new
        /// filtered list.
        /// </summary>
        private List<CustomerViewModel>? filteredCustomers;
        /// <summary>
        /// Id of the row whose options menu is open, or null when none is; only one row's menu can
        /// be open at a time.
        /// </summary>
        private int? VisibleCustomerId;
        /// <summary>
        /// Set when the menu div is rendered; HideOptions checks its Context to tell that a menu
        /// has actually been rendered.
        /// </summary>
        private ElementReference optionsMenu;
        private string searchTerm = string.Empty;
        // Inject the JavaScript interop service for client-side interaction.
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        // Inject the NavigationManager to handle navigation within the Blazor application.
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        // Inject the CustomerService to perform customer-related operations such as reading and deleting customers.
        [Inject]
        private CustomerService CustomerService { get; set; } = null!;
        /// <summary>
        /// The same instance is given to QuickGrid and Paginator so both track one current page;
        /// with 20 per page, 45 customers give pages of 20, 20 and 5.
        /// </summary>
        private PaginationState paginationState = new PaginationState { ItemsPerPage = 20 };

        /// <summary>
        /// Builds the page layout: search box, add button, customer grid with actions, paginator and delete confirmation modal.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container mt-5");
            // Any mousedown inside the container reaches HideOptions, which closes an open row
            // menu.
            builder.AddAttribute(2, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, HideOptions));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-md-12 d-flex flex-fill");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card border-0 shadow-sm mx-auto flex-fill");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card-body");
            builder.AddMarkupContent(11, "<h3 class=\"text-center mb-4 page-title\">Zakazníci</h3>");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "input-group mb-4");
            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "class", "form-control");
            builder.AddAttribute(17, "placeholder", "Hledat...");
            // oninput fires on every keystroke, so the filter reruns per character; the button
            // next to it has no handler, and filtering does not wait for it.
            builder.AddAttribute(18, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchCustomers));
            builder.CloseElement();
            builder.AddMarkupContent(20, "<button class=\"btn btn-outline-secondary\" type=\"button\">Hledat</button>");
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "d-flex justify-content-end mb-3");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "class", "btn btn-primary");
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToAddCustomer));
            builder.AddMarkupContent(27, "<i class=\"bi bi-plus\"></i> Přidat zákazníka");
            builder.CloseElement();
            builder.CloseElement();

            // customers is null until OnInitializedAsync finishes, so the spinner covers the
            // loading period. An empty result list shows an empty grid.
            if (customers == null)
            {
                builder.AddMarkupContent(28, "<div class=\"text-center\"><div class=\"spinner-border text-primary\" role=\"status\"><span class=\"sr-only\"></span></div>\r\n                            <p class=\"mt-2\">Načítám zákazníky...</p></div>");
            }
            else
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "table-responsive");
                builder.OpenElement(31, "table");
                builder.AddAttribute(32, "class", "w-100");

                builder.OpenComponent<QuickGrid<CustomerViewModel>>(33);
                // filteredCustomers is assigned together with customers in OnInitializedAsync, so
                // it is set whenever this branch runs; AsQueryable only wraps the in-memory list.
                builder.AddComponentParameter(34, "Items", filteredCustomers!.AsQueryable());
                builder.AddComponentParameter(35, "Pagination", paginationState);
                builder.AddComponentParameter(36, "Class", " w-100");
                builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<PropertyColumn<CustomerViewModel, string>>(38);
                    columns.AddComponentParameter(39, "Title", "Jméno");
                    columns.AddComponentParameter(40, "Property", (Expression<Func<CustomerViewModel, string>>)(x => x.FirstName));
                    // Sortable columns let the user sort by clicking the header, using the
                    // Property expression as the sort key.
                    columns.AddComponentParameter(41, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<CustomerViewModel, string>>(43);
                    columns.AddComponentParameter(44, "Title", "Příjmení");
                    columns.AddComponentParameter(45, "Property", (Expression<Func<CustomerViewModel, string>>)(x => x.LastName));
                    columns.AddComponentParameter(46, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<CustomerViewModel, string>>(48);
                    columns.AddComponentParameter(49, "Title", "Email");
                    columns.AddComponentParameter(50, "Property", (Expression<Func<CustomerViewModel, string>>)(x => x.Email));
                    columns.AddComponentParameter(51, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<CustomerViewModel, string>>(53);
                    columns.AddComponentParameter(54, "Title", "Telefon");
                    columns.AddComponentParameter(55, "Property", (Expression<Func<CustomerViewModel, string>>)(x => x.Phone));
                    columns.AddComponentParameter(56, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<PropertyColumn<CustomerViewModel, string>>(58);
                    columns.AddComponentParameter(59, "Title", "Rodné číslo");
                    columns.AddComponentParameter(60, "Property", (Expression<Func<CustomerViewModel, string>>)(x => x.PersonalIdentificationNumber));
                    columns.AddComponentParameter(61, "Sortable", true);
                    columns.CloseComponent();

                    // Template column for per-row actions; context is that row's
                    // CustomerViewModel.
                    columns.OpenComponent<TemplateColumn<CustomerViewModel>>(63);
                    columns.AddComponentParameter(64, "Title", "Akce");
                    columns.AddComponentParameter(65, "ChildContent", (RenderFragment<CustomerViewModel>)(context => actions =>
                    {
                        actions.OpenElement(66, "div");
                        actions.AddAttribute(67, "class", "d-inline-flex");

                        actions.OpenElement(68, "button");
                        actions.AddAttribute(69, "class", "btn text-primary");
                        // The lambda captures this row's context.Id, so each detail button
                        // navigates to its own customer.
                        actions.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToCustomerDetail(context.Id)));
                        actions.AddMarkupContent(71, "<i class=\"bi bi-search\"></i>");
                        actions.CloseElement();

                        actions.OpenElement(73, "button");
                        actions.AddAttribute(74, "class", "btn text-muted");
                        actions.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleOptions(context.Id)));
                        // The container's HideOptions must not see this button's mousedown, or it
                        // would close the open menu just before the click toggles it open again.
                        actions.AddEventStopPropagationAttribute(75, "onmousedown", true);
                        actions.AddMarkupContent(76, "<i class=\"bi bi-three-dots-vertical\"></i>");
                        actions.CloseElement();

                        // The menu markup exists only for the row whose id matches
                        // VisibleCustomerId, so closing the menu removes it from the DOM.
                        if (VisibleCustomerId == context.Id)
                        {
                            actions.OpenElement(77, "div");
                            actions.AddAttribute(78, "class", "options-menu");
                            // Fills optionsMenu once the menu div is rendered, which HideOptions
                            // relies on.
                            actions.AddElementReferenceCapture(79, value => optionsMenu = value);

                            actions.OpenElement(80, "button");
                            actions.AddAttribute(81, "class", "dropdown-item");
                            // The item reacts to mousedown rather than click: the same mousedown
                            // then bubbles to the container, whose HideOptions closes and removes
                            // the menu, so a click would never reach this button.
                            actions.AddAttribute(82, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDeleteConfirmation(context.Id)));
                            actions.AddContent(83, "Smazat");
                            actions.CloseElement();

                            actions.OpenElement(85, "button");
                            actions.AddAttribute(86, "class", "dropdown-item");
                            actions.AddAttribute(87, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToUpdateCustomer(context.Id)));
                            actions.AddContent(88, "Upravit");
                            actions.CloseElement();

                            actions.CloseElement();
                        }

                        actions.CloseElement();
                    }));
                    columns.CloseComponent();
                }));
                builder.CloseComponent();

                builder.CloseElement();

                // Shares paginationState with the grid so page changes here move the grid.
                builder.OpenComponent<Paginator>(90);
                builder.AddComponentParameter(91, "State", paginationState);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Rendered outside the card and always present; IsVisible alone decides whether it
            // shows.
            builder.OpenComponent<DeleteModal>(93);
            builder.AddComponentParameter(94, "Title", "Smazaní zákazníka");
            builder.AddComponentParameter(95, "ActionType", "DeleteCustomer");
            builder.AddComponentParameter(96, "IsVisible", isDeleteModalVisible);
            // The modal reports true to confirm the deletion and false to cancel it.
            builder.AddComponentParameter(97, "OnClose", EventCallback.Factory.Create<bool>(this, HandleModalClose));
            builder.CloseComponent();
        }

        /// <summary>
        /// This method is called when the component is initialized. It fetches a list of customers from the CustomerService on initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Loads the full list once per component instance; searches and deletions afterwards
            // work on this in-memory copy.
            customers = await CustomerService.GetCustomersAsync();
            // Starts with no filter by sharing the same list reference.
            filteredCustomers = customers;
        }

        /// <summary>
        /// This function toggles the visibility of options for a customer based on the customer ID.
        /// </summary>
        /// <param name="customerId">The `customerId` parameter is an integer value that represents the unique identifier of a customer. It is used to determine which customer&#39;s
        /// options should be toggled in the `ToggleOptions` method.</param>
        private void ToggleOptions(int customerId)
        {
            // Clicking the open row's button closes its menu, and clicking another row moves the
            // menu there; e.g. with 5 open, clicking 5 gives null and clicking 7 gives 7.
            VisibleCustomerId = VisibleCustomerId == customerId ? null : customerId;
        }


        /// <summary>
        /// Runs on every mousedown in the container; the row's three-dots button stops propagation,
        /// so this never races with ToggleOptions.
        /// </summary>
        private void HideOptions(MouseEventArgs e)
        {
            // Close the options menu once it has been rendered
            if (VisibleCustomerId.HasValue && optionsMenu.Context != null)
            {
                VisibleCustomerId = null;
            }
        }

        /// <summary>
        /// This function searches for customers based on the input value provided by the user.
        /// </summary>
        /// <param name="e">ChangeEventArgs is a event object passed to the method when the search input value changes.</param>
        private void SearchCustomers(ChangeEventArgs e)
        {
            // A null input value leaves searchTerm null, which FilterCustomers treats like an
            // empty term.
            searchTerm = e.Value?.ToString();
            FilterCustomers();
        }



        /// <summary>
        /// This function filters a list of customers based on a search term, checking if the search term is contained within the customer's first name, last name, email, phone number or personal identification number.
        /// </summary>
        private void FilterCustomers()
        {
            // Empty or whitespace-only terms show the whole list again.
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                filteredCustomers = customers;
            }
            else
            {
                // Always filters from the full customers list, so widening the term after
                // narrowing it brings rows back. The match is a lowercase substring test over five
                // fields; e.g. "nov" matches a last name "Novák" because "novák" contains "nov".
                filteredCustomers = customers
                    .Where(x => x.FirstName.ToLower().Contains(searchTerm.ToLower())
                                || x.LastName.ToLower().Contains(searchTerm.ToLower())
                                || x.Email.ToLower().Contains(searchTerm.ToLower())
                                || x.Phone.ToLower().Contains(searchTerm.ToLower())
                                || x.PersonalIdentificationNumber.ToLower().Contains(searchTerm.ToLower())
                                )
                    .ToList();
            }
        }

        /// <summary>
        /// Only records the id and shows the modal; nothing is deleted until the modal reports
        /// confirmation.
        /// </summary>
        private void OpenDeleteConfirmation(int customerId)
        {
            customerIdToDelete = customerId;
            isDeleteModalVisible = true;
        }

        /// <summary>
        /// This function is called when the user is attempting to close the a modal window and perform an action (if delete).
        /// </summary>
        private async Task HandleModalClose(bool result)
        {
            // Looks up the row before deleting so the same object can be removed from the local
            // list afterwards.
            var customer = customers.FirstOrDefault(r => r.Id == customerIdToDelete);
            // Hides the modal whether the user confirmed or cancelled.
            isDeleteModalVisible = false;

            if (result)
            {
                // Awaited before the local removal, so if the service call throws, the method
                // stops and the row stays in the list.
                await CustomerService.DeleteCustomer(customerIdToDelete);

                customers.Remove(customer);
                // After a deletion the grid shows the whole remaining list, whatever searchTerm
                // still holds.
                filteredCustomers = customers;
            }
        }

        private void NavigateToCustomerDetail(int id)
        {
            // Opens the detail page for the customer with this id.
            NavigationManager.NavigateTo($"/zakaznik/{id}");
        }

        private void NavigateToAddCustomer()
        {
            // Opens the page for creating a new customer.
            NavigationManager.NavigateTo($"/vytvorit-zakaznika");
        }

        private void NavigateToUpdateCustomer(int id)
        {
            // Opens the edit page for the customer with this id.
            NavigationManager.NavigateTo($"/spravovat-zakaznika/{id}");
        }

        /// <summary>
        /// Render-mode attribute applied to the page; passing false to InteractiveServerRenderMode
        /// turns off prerendering.
        /// </summary>
        private sealed class InteractiveServerWithoutPrerenderingAttribute : RenderModeAttribute
        {
            public override IComponentRenderMode Mode => new InteractiveServerRenderMode(false);
        }
    }
}
