/*
 * A Blazor admin page for currencies that builds its markup by hand in BuildRenderTree: a
 * sortable, paginated QuickGrid of currencies, with a name search box in the Name column, and an
 * add/edit form below it. Rows come from CurrencyService on initialization into currencies, and
 * the grid shows filteredCurrencies. That list is either the same list object or a filtered copy,
 * depending on the search box. The edit and delete buttons and the form submit call the service
 * and then update the local lists in place, without reloading from the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Currency;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.AdminSettings
{
	/// <summary>
	/// Field state drives every render, and the event handlers change it. Blazor re-renders after
	/// each EventCallback created with this, so the handlers never call StateHasChanged.
	/// </summary>
	public class CurrenciesComponent : ComponentBase
	{
		[Inject]
		CurrencyService currencyService { get; set; } = null!;

		/// <summary>
		/// Holds every currency from the last load, plus any added or removed locally since then.
		/// </summary>
		List<CurrencyViewModel> currencies = new();
		/// <summary>
		/// When no search is active this is the same object as currencies, not a copy.
		/// HandleCurrencySubmit relies on that when it checks ReferenceEquals.
		/// </summary>
		List<CurrencyViewModel> filteredCurrencies = new();
		/// <summary>
		/// The grid and the Paginator receive this same instance, so paging in the Paginator moves
		/// the grid. The grid shows 5 rows per page.
		/// </summary>
		PaginationState paginationState = new PaginationState { ItemsPerPage = 5 };
		/// <summary>
		/// The form is bound to this object. In edit mode it is the grid row itself.
		/// </summary>
		CurrencyViewModel currentCurrency = new();

		/// <summary>
		/// When false, submit creates a currency; when true, it updates currentCurrency.
		/// </summary>
		bool editMode = false;

		string searchTerm = String.Empty;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed constants that the renderer uses to match elements
			// between renders. Give new elements fresh numbers rather than renumbering or
			// computing them.
			builder.OpenElement(0, "div");
			builder.AddMarkupContent(1, "<h4>Měny</h4>\r\n\t");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "table-responsive-lg");

			builder.OpenComponent<QuickGrid<CurrencyViewModel>>(4);
			// Each render passes a new queryable over whatever filteredCurrencies points to at
			// that moment. Swapping the list therefore takes effect on the next render.
			builder.AddComponentParameter(5, "Items", filteredCurrencies.AsQueryable());
			builder.AddComponentParameter(6, "Pagination", paginationState);
			builder.AddComponentParameter(7, "Class", "w-100 table table-bordered mt-3");
			builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<PropertyColumn<CurrencyViewModel, string>>(9);
				grid.AddComponentParameter(10, "Title", "Name");
				grid.AddComponentParameter(11, "Property", (Expression<Func<CurrencyViewModel, string>>)(x => x.Name));
				grid.AddComponentParameter(12, "Sortable", true);
				grid.AddComponentParameter(13, "ColumnOptions", (RenderFragment)(options =>
				{
					options.OpenElement(14, "input");
					options.AddAttribute(15, "type", "search");
					options.AddAttribute(16, "autofocus");
					options.AddAttribute(17, "class", "form-control");
					// oninput calls SearchCurrencies on every keystroke, so the grid filters while
					// the user types.
					options.AddAttribute(18, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchCurrencies));
					options.AddAttribute(19, "placeholder", "Vyhledat měnu...");
					options.AddAttribute(20, "value", BindConverter.FormatValue(searchTerm));
					// The onchange binder with SetUpdatesAttributeName mirrors what @bind
					// produces. It writes searchTerm when the value is committed and keeps the
					// value attribute in sync.
					options.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, value => searchTerm = value, searchTerm));
					options.SetUpdatesAttributeName("value");
					options.CloseElement();
				}));
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<CurrencyViewModel, string>>(22);
				grid.AddComponentParameter(23, "Title", "Icon");
				grid.AddComponentParameter(24, "Property", (Expression<Func<CurrencyViewModel, string>>)(x => x.Symbol));
				grid.AddComponentParameter(25, "Sortable", true);
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<CurrencyViewModel, string>>(26);
				grid.AddComponentParameter(27, "Title", "Code");
				grid.AddComponentParameter(28, "Property", (Expression<Func<CurrencyViewModel, string>>)(x => x.Code));
				grid.AddComponentParameter(29, "Sortable", true);
				grid.CloseComponent();

				grid.OpenComponent<PropertyColumn<CurrencyViewModel, decimal>>(30);
				grid.AddComponentParameter(31, "Title", "Kurz");
				grid.AddComponentParameter(32, "Property", (Expression<Func<CurrencyViewModel, decimal>>)(x => x.Rate));
				grid.AddComponentParameter(33, "Sortable", true);
				grid.CloseComponent();

				grid.OpenComponent<TemplateColumn<CurrencyViewModel>>(34);
				grid.AddComponentParameter(35, "Title", "Actions");
				grid.AddComponentParameter(36, "Class", "column-actions");
				grid.AddComponentParameter(37, "ChildContent", (RenderFragment<CurrencyViewModel>)(context => actions =>
				{
					actions.OpenElement(38, "button");
					actions.AddAttribute(39, "class", "btn btn-primary btn-sm");
					// The lambda captures this row's object, so EditCurrency receives the instance
					// held in the lists.
					actions.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditCurrency(context)));
					actions.AddMarkupContent(41, "<i class=\"bi bi-pencil\"></i>");
					actions.CloseElement();

					actions.OpenElement(42, "button");
					actions.AddAttribute(43, "class", "btn btn-danger btn-sm");
					// Only the Id is passed; DeleteCurrency looks up the row itself.
					actions.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteCurrency(context.Id)));
					actions.AddMarkupContent(45, "<i class=\"bi bi-trash\"></i>");
					actions.CloseElement();
				}));
				grid.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<Paginator>(46);
			builder.AddComponentParameter(47, "State", paginationState);
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(48, "div");
			builder.AddAttribute(49, "class", "mt-4");
			builder.OpenElement(50, "h5");
			// The heading switches between the edit and add titles based on editMode.
			builder.AddContent(51, editMode ? "Upravit měnu" : "Přidat měnu");
			builder.CloseElement();

			builder.OpenComponent<EditForm>(52);
			builder.AddComponentParameter(53, "Model", currentCurrency);
			// The form calls HandleCurrencySubmit only after DataAnnotationsValidator finds no
			// errors in currentCurrency.
			builder.AddComponentParameter(54, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleCurrencySubmit));
			builder.AddComponentParameter(55, "ChildContent", (RenderFragment<EditContext>)(context => form =>
			{
				form.OpenComponent<DataAnnotationsValidator>(56);
				form.CloseComponent();
				form.OpenComponent<ValidationSummary>(57);
				form.CloseComponent();

				form.OpenElement(58, "div");
				form.AddAttribute(59, "class", "mb-3");
				form.AddMarkupContent(60, "<label for=\"code\" class=\"form-label\">Kód (např. CZK )</label>");
				form.OpenComponent<InputText>(61);
				form.AddComponentParameter(62, "id", "code");
				form.AddComponentParameter(63, "class", "form-control");
				form.AddComponentParameter(64, "Value", currentCurrency.Code);
				form.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => currentCurrency.Code = value));
				form.AddComponentParameter(66, "ValueExpression", (Expression<Func<string>>)(() => currentCurrency.Code));
				form.CloseComponent();
				form.OpenComponent<ValidationMessage<string>>(67);
				form.AddComponentParameter(68, "For", (Expression<Func<string>>)(() => currentCurrency.Code));
				form.CloseComponent();
				form.CloseElement();

				form.OpenElement(69, "div");
				form.AddAttribute(70, "class", "mb-3");
				form.AddMarkupContent(71, "<label for=\"name\" class=\"form-label\">Název (např. Česká koruna)</label>");
				form.OpenComponent<InputText>(72);
				form.AddComponentParameter(73, "id", "name");
				form.AddComponentParameter(74, "class", "form-control");
				form.AddComponentParameter(75, "Value", currentCurrency.Name);
				form.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => currentCurrency.Name = value));
				form.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => currentCurrency.Name));
				form.CloseComponent();
				form.OpenComponent<ValidationMessage<string>>(78);
				form.AddComponentParameter(79, "For", (Expression<Func<string>>)(() => currentCurrency.Name));
				form.CloseComponent();
				form.CloseElement();

				form.OpenElement(80, "div");
				form.AddAttribute(81, "class", "mb-3");
				form.AddMarkupContent(82, "<label for=\"symbol\" class=\"form-label\">Symbol (např. Kč)</label>");
				form.OpenComponent<InputText>(83);
				form.AddComponentParameter(84, "id", "symbol");
				form.AddComponentParameter(85, "class", "form-control");
				form.AddComponentParameter(86, "Value", currentCurrency.Symbol);
				form.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => currentCurrency.Symbol = value));
				form.AddComponentParameter(88, "ValueExpression", (Expression<Func<string>>)(() => currentCurrency.Symbol));
				form.CloseComponent();
				form.OpenComponent<ValidationMessage<string>>(89);
				form.AddComponentParameter(90, "For", (Expression<Func<string>>)(() => currentCurrency.Symbol));
				form.CloseComponent();
				form.CloseElement();

				form.OpenElement(91, "div");
				form.AddAttribute(92, "class", "mb-3");
				form.AddMarkupContent(93, "<label for=\"rate\" class=\"form-label\">Kurz (Rate)</label>");
				form.OpenComponent<InputNumber<decimal>>(94);
				form.AddComponentParameter(95, "id", "rate");
				form.AddComponentParameter(96, "class", "form-control");
				// step "any" lets the browser's number input accept fractional rates such as
				// 25.37.
				form.AddComponentParameter(97, "step", "any");
				form.AddComponentParameter(98, "Value", currentCurrency.Rate);
				form.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<decimal>(this, (decimal value) => currentCurrency.Rate = value));
				form.AddComponentParameter(100, "ValueExpression", (Expression<Func<decimal>>)(() => currentCurrency.Rate));
				form.CloseComponent();
				form.OpenComponent<ValidationMessage<decimal>>(101);
				form.AddComponentParameter(102, "For", (Expression<Func<decimal>>)(() => currentCurrency.Rate));
				form.CloseComponent();
				form.CloseElement();

				form.AddMarkupContent(103, "<button class=\"btn btn-success\" type=\"submit\">Uložit</button>");
			}));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		protected override async Task OnInitializedAsync()
		{
			// Blazor renders once when this await yields, showing an empty grid, and renders again
			// with the rows once it completes.
			await LoadCurrencies();
		}

		async Task LoadCurrencies()
		{
			currencies = await currencyService.GetCurrenciesAsync();
			// Both fields now reference the same list, which means no filter is active.
			filteredCurrencies = currencies;
		}

		async Task HandleCurrencySubmit()
		{
			// In edit mode, currentCurrency is the row's own object. The form has already written
			// into it, so the lists already hold the new values, and only the service is called.
			if (editMode)
			{
				await currencyService.UpdateCurrencyAsync(currentCurrency);
				// A fresh model clears the form and detaches it from the edited row.
				currentCurrency = new CurrencyViewModel();
				editMode = false;
			}
			else
			{
				await currencyService.CreateCurrencyAsync(currentCurrency);
				// The grid reads filteredCurrencies, so the new row appears here without reloading
				// from the service. While no search is active this list is also currencies, so the
				// row lands in both; otherwise it is added to currencies as well.
				filteredCurrencies.Add(currentCurrency);
				if (!ReferenceEquals(filteredCurrencies, currencies))
				{
					currencies.Add(currentCurrency);
				}
				// A new object is needed so that later typing does not change the row that was
				// just added.
				currentCurrency = new CurrencyViewModel();
			}
		}

		private void SearchCurrencies(ChangeEventArgs e)
		{
			// The input's current text replaces searchTerm before filtering.
			searchTerm = e.Value.ToString();

			if (string.IsNullOrEmpty(searchTerm))
			{
				// An empty search makes filteredCurrencies the same list as currencies again.
				filteredCurrencies = currencies;
			}
			else
			{
				// Matching is on Name only, ignoring case. For example, "kor" matches "Česká
				// koruna" but not a row whose only match is in its code. The result is a new list,
				// so it no longer shares an object with currencies.
				filteredCurrencies = currencies
					.Where(x => x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase))
					.ToList();
			}
		}

		void EditCurrency(CurrencyViewModel currency)
		{
			// The form now edits the grid's row object directly. Changes typed into it reach that
			// row even before submit.
			currentCurrency = currency;
			editMode = true;
		}

		private async Task DeleteCurrency(int id)
		{
			// If no row has this id, currency is null and both Remove calls below return false
			// without changing anything.
			var currency = currencies.FirstOrDefault(x => x.Id == id);
			// The service delete runs before the local removal. If it throws, the lists stay
			// unchanged.
			await currencyService.DeleteCurrencyAsync(id);
			currencies.Remove(currency);
			filteredCurrencies.Remove(currency);
			// After a delete, the grid shows the whole list again and no longer shares a filtered
			// copy.
			filteredCurrencies = currencies;
		}
	}
}
