/*
 * Renders a page for signed-in users that lists payments in a paged, sortable QuickGrid, with a
 * text search, per-row actions and a delete confirmation modal. OnInitializedAsync loads the
 * payments once from PaymentService into payments. The grid shows filteredPayments, which is
 * either that same list or a filtered copy made by SearchPayments. Each row has a detail button
 * and a three-dots button that opens an options menu; VisiblePaymentId records which row's menu is
 * open, and a mousedown anywhere in the container closes it through HideOptions. Choosing delete
 * stores the payment's Id and shows DeleteModal, whose OnClose result tells HandleModalClose
 * whether to delete it through the service and drop it from the local list.
 */
using System.Linq.Expressions;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Payment;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.Payments;

/// <summary>
/// Only authenticated users reach the /platby route; the nested ServerRenderMode attribute below
/// sets how this page is rendered.
/// </summary>
[Authorize]
[Route("/platby")]
[PaymentPage.ServerRenderMode]
public class PaymentPage : ComponentBase
{
	[Inject]
	private NavigationManager NavigationManager { get; set; } = default!;

	[Inject]
	private PaymentService PaymentService { get; set; } = default!;

	/// <summary>
	/// payments holds everything loaded at start, while filteredPayments is what the grid displays,
	/// either the same list instance or a filtered copy of it.
	/// </summary>
	private List<PaymentViewModel> payments = [];
	private List<PaymentViewModel> filteredPayments = [];

	private bool isDeleteModalVisible = false;
	private string searchTerm = string.Empty;

	/// <summary>
	/// Set when Smazat is chosen in a row menu and read by HandleModalClose once the modal answers.
	/// </summary>
	private Guid deletePaymentId = Guid.Empty;

	/// <summary>
	/// Shared by the grid and the Paginator below, so both work on the same page position, 20 rows
	/// per page.
	/// </summary>
	private PaginationState paginationState = new() { ItemsPerPage = 20 };

	/// <summary>
	/// Captured when an options menu renders; HideOptions acts only after this reference has a
	/// context.
	/// </summary>
	private ElementReference optionsMenu;

	/// <summary>
	/// Id of the row whose options menu is open; Guid.Empty means no menu is shown.
	/// </summary>
	private Guid VisiblePaymentId { get; set; } = Guid.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The integer arguments are render-tree sequence numbers that Blazor uses to match output
		// between renders, so each source position keeps its own fixed number.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "container mt-5");
		// Any mousedown inside the page container bubbles up to here and closes an open options
		// menu.
		builder.AddAttribute(2, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, HideOptions));
		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "card border-0 shadow-sm mx-auto");
		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "card-body");
		builder.AddMarkupContent(7, "<h3 class=\"text-center mb-4 page-title\">Platby</h3>");

		builder.OpenElement(8, "div");
		builder.AddAttribute(9, "class", "input-group mb-4");
		builder.OpenElement(10, "input");
		builder.AddAttribute(11, "type", "text");
		builder.AddAttribute(12, "class", "form-control");
		builder.AddAttribute(13, "placeholder", "Hledat...");
		// oninput reruns the search on every keystroke; the Hledat button next to the input has no
		// handler of its own.
		builder.AddAttribute(14, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchPayments));
		builder.CloseElement();
		builder.AddMarkupContent(15, "<button class=\"btn btn-outline-secondary\" type=\"button\">Hledat</button>");
		builder.CloseElement();

		builder.OpenElement(16, "div");
		builder.AddAttribute(17, "class", "d-flex justify-content-between mb-3");
		builder.AddMarkupContent(18, "<div></div>");
		builder.OpenElement(19, "button");
		builder.AddAttribute(20, "class", "btn btn-primary");
		builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToAddPayment));
		builder.AddMarkupContent(22, "<i class=\"bi bi-plus\"></i> Přidat platbu");
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(23, "div");
		builder.AddAttribute(24, "class", "table-responsive");
		builder.OpenElement(25, "table");
		builder.AddAttribute(26, "class", "w-100");

		builder.OpenComponent<QuickGrid<PaymentViewModel>>(27);
		// Each render passes a fresh IQueryable over the current filteredPayments, and QuickGrid
		// applies its sorting and paging to that.
		builder.AddComponentParameter(28, "Items", filteredPayments.AsQueryable());
		builder.AddComponentParameter(29, "Pagination", paginationState);
		builder.AddComponentParameter(30, "Class", "w-100");
		builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(gridBuilder =>
		{
			gridBuilder.OpenComponent<PropertyColumn<PaymentViewModel, Guid>>(32);
			gridBuilder.AddComponentParameter(33, "Title", "ID platby");
			gridBuilder.AddComponentParameter(34, "Property", (Expression<Func<PaymentViewModel, Guid>>)(x => x.Id));
			gridBuilder.AddComponentParameter(35, "Sortable", true);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<PropertyColumn<PaymentViewModel, string>>(36);
			gridBuilder.AddComponentParameter(37, "Title", "ID faktury");
			gridBuilder.AddComponentParameter(38, "Property", (Expression<Func<PaymentViewModel, string>>)(x => x.InvoiceNumber));
			gridBuilder.AddComponentParameter(39, "Sortable", true);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<TemplateColumn<PaymentViewModel>>(40);
			gridBuilder.AddComponentParameter(41, "Title", "Cena");
			gridBuilder.AddComponentParameter(42, "Sortable", true);
			// Sorting this column is defined as descending by the numeric Amount, not by the
			// formatted text in the cell. So, for example, 100.00 sorts above 20.00.
			gridBuilder.AddComponentParameter(43, "SortBy", GridSort<PaymentViewModel>.ByDescending(x => x.Amount));
			gridBuilder.AddComponentParameter(44, "ChildContent", (RenderFragment<PaymentViewModel>)(context => cellBuilder =>
			{
				cellBuilder.OpenElement(45, "div");
				// Amount is written with two decimals in the current culture, so 12.5 prints as
				// 12.50 or 12,50, followed by the symbol only when one is set.
				if (context.CurrencySymbol is not null)
				{
					cellBuilder.AddContent(46, $"{context.Amount:0.00} {context.CurrencySymbol}");
				}
				else
				{
					cellBuilder.AddContent(47, $"{context.Amount:0.00}");
				}
				cellBuilder.CloseElement();
			}));
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<PropertyColumn<PaymentViewModel, string>>(48);
			gridBuilder.AddComponentParameter(49, "Title", "Metoda");
			gridBuilder.AddComponentParameter(50, "Property", (Expression<Func<PaymentViewModel, string>>)(x => x.PaymentMethodName));
			gridBuilder.AddComponentParameter(51, "Sortable", true);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<PropertyColumn<PaymentViewModel, string>>(52);
			gridBuilder.AddComponentParameter(53, "Title", "Zákazník");
			// Payments with no customer name are shown under this fixed text and are sorted by it.
			gridBuilder.AddComponentParameter(54, "Property", (Expression<Func<PaymentViewModel, string>>)(x => x.CustomerName ?? "Neznámý zákazník"));
			gridBuilder.AddComponentParameter(55, "Sortable", true);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<PropertyColumn<PaymentViewModel, DateOnly>>(56);
			gridBuilder.AddComponentParameter(57, "Title", "Datum");
			// This column shows the short date and sorts by the date value.
			gridBuilder.AddComponentParameter(58, "Property", (Expression<Func<PaymentViewModel, DateOnly>>)(x => DateOnly.FromDateTime(x.Date)));
			gridBuilder.AddComponentParameter(59, "Sortable", true);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<TemplateColumn<PaymentViewModel>>(60);
			gridBuilder.AddComponentParameter(61, "Title", "Akce");
			gridBuilder.AddComponentParameter(62, "ChildContent", (RenderFragment<PaymentViewModel>)(context => cellBuilder =>
			{
				cellBuilder.OpenElement(63, "div");
				cellBuilder.AddAttribute(64, "class", "d-inline-flex");

				cellBuilder.OpenElement(65, "button");
				cellBuilder.AddAttribute(66, "class", "btn text-primary");
				cellBuilder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPaymentDetail(context.Id)));
				cellBuilder.AddMarkupContent(68, "<i class=\"bi bi-search\"></i>");
				cellBuilder.CloseElement();

				cellBuilder.OpenElement(69, "button");
				cellBuilder.AddAttribute(70, "class", "btn text-muted");
				cellBuilder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleOptions(context.Id)));
				// The container's HideOptions must not see this button's mousedown, or it would
				// close the open menu just before the click toggles it open again.
				cellBuilder.AddEventStopPropagationAttribute(71, "onmousedown", true);
				cellBuilder.AddMarkupContent(72, "<i class=\"bi bi-three-dots-vertical\"></i>");
				cellBuilder.CloseElement();

				// Only the row whose Id equals VisiblePaymentId renders a menu, so at most one
				// menu exists at a time.
				if (VisiblePaymentId == context.Id)
				{
					cellBuilder.OpenElement(73, "div");
					cellBuilder.AddAttribute(74, "class", "options-menu");
					cellBuilder.AddElementReferenceCapture(75, value => optionsMenu = value);

					cellBuilder.OpenElement(76, "button");
					cellBuilder.AddAttribute(77, "class", "dropdown-item");
					// The menu actions listen to mousedown, the same event the container uses to
					// close the menu; a click would only arrive after that mousedown had already
					// removed the menu.
					cellBuilder.AddAttribute(78, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDeleteConfirmation(context.Id)));
					cellBuilder.AddContent(79, "Smazat");
					cellBuilder.CloseElement();

					cellBuilder.OpenElement(80, "button");
					cellBuilder.AddAttribute(81, "class", "dropdown-item");
					cellBuilder.AddAttribute(82, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToUpdatePayment(context.Id)));
					cellBuilder.AddContent(83, "Upravit");
					cellBuilder.CloseElement();

					cellBuilder.CloseElement();
				}

				cellBuilder.CloseElement();
			}));
			gridBuilder.CloseComponent();
		}));
		builder.CloseComponent();

		// The Paginator reads and changes the same paginationState that the grid was given.
		builder.OpenComponent<Paginator>(84);
		builder.AddComponentParameter(85, "State", paginationState);
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenComponent<DeleteModal>(86);
		builder.AddComponentParameter(87, "Title", "Smazání platby");
		builder.AddComponentParameter(88, "ActionType", "DeletePayment");
		// The modal is shown while isDeleteModalVisible is true and reports the user's choice
		// through OnClose to HandleModalClose.
		builder.AddComponentParameter(89, "IsVisible", isDeleteModalVisible);
		builder.AddComponentParameter(90, "OnClose", EventCallback.Factory.Create<bool>(this, HandleModalClose));
		builder.CloseComponent();
	}

	/// <summary>
	/// This only records which payment to delete and shows the modal; nothing is deleted until the
	/// modal closes with a true result.
	/// </summary>
	private void OpenDeleteConfirmation(Guid paymentId)
	{
		isDeleteModalVisible = true;
		deletePaymentId = paymentId;
	}

	private async Task HandleModalClose(bool result)
	{
		// The payment is looked up by the stored Id; if no payment matches, even a confirmed close
		// deletes nothing.
		var payment = payments.FirstOrDefault(p => p.Id == deletePaymentId);

		if (result && payment is not null)
		{
			// The local list changes only after the service call completes; if the call throws,
			// the steps after it are skipped.
			await PaymentService.DeletePaymentAsync(payment.Id);
			payments.Remove(payment);
			// After a delete the grid shows the whole remaining list again, whatever text is still
			// in the search box.
			filteredPayments = payments;
		}

		// This runs for both confirm and cancel, so the modal is hidden on the next render either
		// way.
		isDeleteModalVisible = false;
	}

	private void ToggleOptions(Guid paymentId)
	{
		// Pressing the same row's button again closes its menu, and pressing another row's button
		// moves the menu to that row.
		VisiblePaymentId = VisiblePaymentId == paymentId ? Guid.Empty : paymentId;
	}

	private void SearchPayments(ChangeEventArgs e)
	{
		// A null value gives a null term, which restores the full list just as an empty or
		// whitespace term does.
		searchTerm = e.Value?.ToString();

		if (!string.IsNullOrWhiteSpace(searchTerm))
		{
			// The spread builds a new list, so while a search term is active, later changes to
			// payments do not show until the next search or delete. CustomerName is not searched,
			// though the grid shows it. Amount and Date are matched against their
			// current-culture text, e.g. a date is matched as ToShortDateString prints it.
			filteredPayments = [.. payments.Where(p =>
				p.Id.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
				p.InvoiceNumber.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
				p.Amount.ToString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
				p.PaymentMethodName.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) ||
				p.Date.ToShortDateString().Contains(searchTerm, StringComparison.OrdinalIgnoreCase))];
		}
		else
		{
			filteredPayments = payments;
		}
	}

	private void HideOptions(MouseEventArgs e)
	{
		// The menu is closed only when one is open and a menu element has been captured; otherwise
		// the mousedown changes nothing.
		if (VisiblePaymentId != Guid.Empty && optionsMenu.Context != null)
		{
			VisiblePaymentId = Guid.Empty;
		}
	}

	protected override async Task OnInitializedAsync()
	{
		// A null result from the service becomes an empty list, so later lookups and filtering
		// never see null; both lists then share one instance.
		payments = await PaymentService.GetPaymentsAsync() ?? [];
		filteredPayments = payments;
	}

	private void NavigateToPaymentDetail(Guid id)
	{
		NavigationManager.NavigateTo($"/platba/{id}");
	}

	private void NavigateToAddPayment()
	{
		NavigationManager.NavigateTo($"/vytvorit-platbu");
	}

	private void NavigateToUpdatePayment(Guid id)
	{
		NavigationManager.NavigateTo($"/spravovat-platbu/{id}");
	}

	/// <summary>
	/// Applied to the page as [PaymentPage.ServerRenderMode], this runs the page interactively on
	/// the server; the false argument turns prerendering off.
	/// </summary>
	private sealed class ServerRenderModeAttribute : RenderModeAttribute
	{
		public override IComponentRenderMode Mode => new InteractiveServerRenderMode(false);
	}
}
