/*
 * Renders an admin page for room types: a paged, sortable grid with a name search box above one
 * form that creates a new type or updates the selected one. Room types are fetched once from
 * RoomTypeService when the component initializes, and later changes are applied to the local lists
 * after each service call instead of refetching. The full list and the displayed list are the same
 * object until a non-empty search replaces the displayed one with a filtered copy. The Edit button
 * sets currentRoomType and editMode, and HandleRoomTypeSubmit reads both to choose between update
 * and create.
 */
using System.Linq.Expressions;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels.Room;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelmeLix.Web.Components.Pages.AdminSettings;

public class RoomTypesComponent : ComponentBase
{
	/// <summary>
	/// Source list for every search; it is never replaced by search results.
	/// </summary>
	private List<RoomTypeViewModel> roomTypes = [];
	/// <summary>
	/// Shares the full list's reference while no search term is active.
	/// </summary>
	private List<RoomTypeViewModel> filteredRoomTypes = [];
	/// <summary>
	/// Bound to the form; a new empty object in add mode, the selected grid row in edit mode.
	/// </summary>
	private RoomTypeViewModel currentRoomType = new();
	private string? searchTerm;
	/// <summary>
	/// One state object shared by the grid and the Paginator, so both see the same current page.
	/// </summary>
	private PaginationState paginationState = new() { ItemsPerPage = 5 };
	private bool editMode = false;

	[Inject]
	private RoomTypeService? roomTypeService { get; set; }

	/// <summary>
	/// Sequence numbers are fixed literals so the renderer can diff this tree between renders; keep
	/// them unique and do not generate them.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddMarkupContent(1, "<h4>Typy pokojů</h4>");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "table-responsive-lg");
		builder.OpenComponent<QuickGrid<RoomTypeViewModel>>(4);
		// Evaluated on each render, so a swap of filteredRoomTypes shows up on the next render.
		builder.AddComponentParameter(5, "Items", filteredRoomTypes.AsQueryable());
		builder.AddComponentParameter(6, "Pagination", paginationState);
		builder.AddComponentParameter(7, "Class", "w-100 table table-bordered mt-3");
		builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(columns =>
		{
			columns.OpenComponent<PropertyColumn<RoomTypeViewModel, string>>(9);
			columns.AddComponentParameter(10, "Title", "Název");
			columns.AddComponentParameter(11, "Property", (Expression<Func<RoomTypeViewModel, string>>)(x => x.Name));
			columns.AddComponentParameter(12, "Sortable", true);
			columns.AddComponentParameter(13, "ColumnOptions", (RenderFragment)(options =>
			{
				options.OpenElement(14, "input");
				options.AddAttribute(15, "type", "search");
				options.AddAttribute(16, "class", "form-control");
				// Runs the filter as the user types, before the change event fires.
				options.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchRoomTypes));
				options.AddAttribute(18, "placeholder", "Vyhledat typ pokoje...");
				options.AddAttribute(19, "value", BindConverter.FormatValue(searchTerm));
				options.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, value => searchTerm = value, searchTerm));
				// Marks value as the attribute that the onchange binder keeps updated.
				options.SetUpdatesAttributeName("value");
				options.CloseElement();
			}));
			columns.CloseComponent();

			columns.OpenComponent<TemplateColumn<RoomTypeViewModel>>(22);
			columns.AddComponentParameter(23, "Title", "Akce");
			columns.AddComponentParameter(24, "Class", "column-actions");
			columns.AddComponentParameter(25, "ChildContent", (RenderFragment<RoomTypeViewModel>)(type => actions =>
			{
				actions.OpenElement(26, "div");
				actions.AddAttribute(27, "class", "d-flex gap-2");
				actions.OpenElement(28, "button");
				actions.AddAttribute(29, "class", "btn btn-sm btn-primary");
				// The captured row object itself becomes the form model.
				actions.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditRoomType(type)));
				actions.AddMarkupContent(31, "<i class=\"bi bi-pencil\"></i>");
				actions.CloseElement();
				actions.OpenElement(33, "button");
				actions.AddAttribute(34, "class", "btn btn-sm btn-danger");
				actions.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRoomType(type.Id)));
				actions.AddMarkupContent(36, "<i class=\"bi bi-trash\"></i>");
				actions.CloseElement();
				actions.CloseElement();
			}));
			columns.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<Paginator>(38);
		builder.AddComponentParameter(39, "State", paginationState);
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenElement(41, "div");
		builder.AddAttribute(42, "class", "mt-4");
		builder.OpenElement(43, "h5");
		builder.AddContent(44, editMode ? "Upravit typ pokoje" : "Přidat typ pokoje");
		builder.CloseElement();
		builder.OpenComponent<EditForm>(46);
		// A new model object after submit causes EditForm to create a new EditContext, resetting
		// validation messages.
		builder.AddComponentParameter(47, "Model", currentRoomType);
		builder.AddComponentParameter(48, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleRoomTypeSubmit));
		builder.AddComponentParameter(49, "ChildContent", (RenderFragment<EditContext>)(context => form =>
		{
			form.OpenComponent<DataAnnotationsValidator>(50);
			form.CloseComponent();
			form.OpenComponent<ValidationSummary>(52);
			form.CloseComponent();
			form.OpenElement(54, "div");
			form.AddAttribute(55, "class", "mb-3");
			form.AddMarkupContent(56, "<label for=\"name\" class=\"form-label\">Název</label>");
			form.OpenComponent<InputText>(57);
			form.AddComponentParameter(58, "id", "name");
			form.AddComponentParameter(59, "class", "form-control");
			// This trio is the expanded form of a two-way binding; the expression identifies Name
			// for validation.
			form.AddComponentParameter(60, "Value", currentRoomType.Name);
			form.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentRoomType.Name = value));
			form.AddComponentParameter(62, "ValueExpression", (Expression<Func<string>>)(() => currentRoomType.Name));
			form.CloseComponent();
			form.OpenComponent<ValidationMessage<string>>(64);
			form.AddComponentParameter(65, "For", (Expression<Func<string>>)(() => currentRoomType.Name));
			form.CloseComponent();
			form.CloseElement();
			form.AddMarkupContent(67, "<button class=\"btn btn-success\" type=\"submit\">Uložit</button>");
		}));
		builder.CloseComponent();
		builder.CloseElement();
		builder.CloseElement();
	}

	protected override async Task OnInitializedAsync()
	{
		roomTypes = await roomTypeService.GetRoomTypesAsync();
		// The shared reference set here lets HandleRoomTypeSubmit tell whether a search is active.
		filteredRoomTypes = roomTypes;
	}

	private void SearchRoomTypes(ChangeEventArgs e)
	{
		// A null input value yields a null term, which the whitespace check below treats as no
		// search.
		searchTerm = e.Value?.ToString();
		if (string.IsNullOrWhiteSpace(searchTerm))
		{
			filteredRoomTypes = roomTypes;
		}
		else
		{
			// Case-insensitive substring test, e.g. "apart" keeps "Apartmán".
			filteredRoomTypes = roomTypes
				.Where(x => x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase))
				.ToList();
		}
	}

	private async Task HandleRoomTypeSubmit()
	{
		if (editMode)
		{
			await roomTypeService.UpdateRoomTypeAsync(currentRoomType);
			// The create branch starts with editMode already false, so only this branch has to
			// reset it.
			editMode = false;
		}
		else
		{
			await roomTypeService.CreateRoomTypeAsync(currentRoomType);
			filteredRoomTypes.Add(currentRoomType);
			// Adds to the full list only when a search has split the two lists; otherwise the
			// first Add already covered it.
			if (!ReferenceEquals(filteredRoomTypes, roomTypes))
			{
				roomTypes.Add(currentRoomType);
			}
		}

		// Detaches the form from the saved object so the next entry starts empty.
		currentRoomType = new RoomTypeViewModel();
	}

	private void EditRoomType(RoomTypeViewModel type)
	{
		// The form now edits the row in place, and the grid reflects each change as it is typed.
		currentRoomType = type;
		editMode = true;
	}

	private async Task DeleteRoomType(int id)
	{
		var roomType = roomTypes.FirstOrDefault(x => x.Id == id);
		// An id not found locally triggers no service call.
		if (roomType != null)
		{
			await roomTypeService.DeleteRoomTypeAsync(id);
			roomTypes.Remove(roomType);
			// A harmless no-op when the displayed list is the full list.
			filteredRoomTypes.Remove(roomType);
		}
	}
}
