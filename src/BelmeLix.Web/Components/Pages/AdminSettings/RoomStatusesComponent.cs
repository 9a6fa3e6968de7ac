/*
 * Renders an admin page that lists room statuses in a paged, sortable grid with a name search box
 * and offers one form for both adding and editing a status. The status list is loaded once from
 * RoomStatusService on initialization and then kept in step locally after each create, update or
 * delete instead of being reloaded. Two lists carry the data: the full list and the filtered list
 * the grid shows, which point to the same list object until a non-empty search builds a separate
 * copy. The Edit button, the form and the submit handler share currentRoomStatus and editMode, so
 * a submit's meaning depends on the last button pressed.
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

public class RoomStatusesComponent : ComponentBase
{
	/// <summary>
	/// Full list as loaded from the service; search results are always computed from this list,
	/// never from the filtered one.
	/// </summary>
	private List<RoomStatusViewModel> roomStatuses = [];
	/// <summary>
	/// What the grid displays; either the same object as the full list (no search) or a new list
	/// built by the search.
	/// </summary>
	private List<RoomStatusViewModel> filteredRoomStatuses = [];
	/// <summary>
	/// Form model for both modes: a fresh instance when adding, or the very row object from the
	/// grid when editing.
	/// </summary>
	private RoomStatusViewModel currentRoomStatus = new();
	private string searchTerm;
	/// <summary>
	/// The grid and the Paginator below receive this same instance, which is how the paginator's
	/// page changes reach the grid.
	/// </summary>
	private PaginationState paginationState = new() { ItemsPerPage = 5 };
	private bool editMode = false;

	[Inject]
	private RoomStatusService roomStatusService { get; set; } = null!;

	/// <summary>
	/// Hand-written render tree; the literal sequence numbers let the renderer match elements
	/// between renders, so each must stay a unique constant and must not be computed.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddMarkupContent(1, "<h4>Stavy pokojů </h4>");
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "table-responsive-lg");
		builder.OpenComponent<QuickGrid<RoomStatusViewModel>>(4);
		// Re-wrapped on every render, so the grid picks up whichever list filteredRoomStatuses
		// refers to at that moment.
		builder.AddComponentParameter(5, "Items", filteredRoomStatuses.AsQueryable());
		builder.AddComponentParameter(6, "Pagination", paginationState);
		builder.AddComponentParameter(7, "Class", "w-100 table table-bordered mt-3");
		builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(columns =>
		{
			columns.OpenComponent<PropertyColumn<RoomStatusViewModel, string>>(9);
			columns.AddComponentParameter(10, "Title", "Název");
			columns.AddComponentParameter(11, "Property", (Expression<Func<RoomStatusViewModel, string>>)(x => x.Name));
			columns.AddComponentParameter(12, "Sortable", true);
			columns.AddComponentParameter(13, "ColumnOptions", (RenderFragment)(options =>
			{
				options.OpenElement(14, "input");
				options.AddAttribute(15, "type", "search");
				options.AddAttribute(16, "class", "form-control");
				// Filters on every keystroke through SearchRoomStatuses, rather than waiting for
				// the change event bound just below.
				options.AddAttribute(17, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchRoomStatuses));
				options.AddAttribute(18, "placeholder", "Vyhledat stav pokoje...");
				options.AddAttribute(19, "value", BindConverter.FormatValue(searchTerm));
				options.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, value => searchTerm = value, searchTerm));
				options.SetUpdatesAttributeName("value");
				options.CloseElement();
			}));
			columns.CloseComponent();

			columns.OpenComponent<TemplateColumn<RoomStatusViewModel>>(22);
			columns.AddComponentParameter(23, "Title", "Akce");
			columns.AddComponentParameter(24, "Class", "column-actions");
			// Each row's fragment captures its own status object, so the Edit and Delete handlers
			// act on that row.
			columns.AddComponentParameter(25, "ChildContent", (RenderFragment<RoomStatusViewModel>)(status => actions =>
			{
				actions.OpenElement(26, "div");
				actions.AddAttribute(27, "class", "d-flex gap-2");
				actions.OpenElement(28, "button");
				actions.AddAttribute(29, "class", "btn btn-sm btn-primary");
				actions.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditRoomStatus(status)));
				actions.AddMarkupContent(31, "<i class=\"bi bi-pencil\"></i>");
				actions.CloseElement();
				actions.OpenElement(33, "button");
				actions.AddAttribute(34, "class", "btn btn-sm btn-danger");
				actions.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRoomStatus(status.Id)));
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
		builder.AddContent(44, editMode ? "Upravit stav pokoje" : "Přidat stav pokoje");
		builder.CloseElement();
		builder.OpenComponent<EditForm>(46);
		// Replacing currentRoomStatus with a new object makes EditForm build a fresh EditContext,
		// which clears the previous validation state.
		builder.AddComponentParameter(47, "Model", currentRoomStatus);
		builder.AddComponentParameter(48, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleRoomStatusSubmit));
		builder.AddComponentParameter(49, "ChildContent", (RenderFragment<EditContext>)(context => form =>
		{
			form.OpenComponent<DataAnnotationsValidator>(50);
			form.CloseComponent();
			form.OpenComponent<ValidationSummary>(52);
			form.CloseComponent();
			form.OpenElement(54, "div");
			form.AddAttribute(55, "class", "mb-3");
			form.AddMarkupContent(56, "<label for=\"name\" class=\"form-label\">Název stavu pokoje</label>");
			form.OpenComponent<InputText>(57);
			form.AddComponentParameter(58, "id", "name");
			form.AddComponentParameter(59, "class", "form-control");
			// Value, ValueChanged and ValueExpression together spell out a two-way binding; the
			// expression is what lets DataAnnotationsValidator and ValidationMessage find the Name
			// field.
			form.AddComponentParameter(60, "Value", currentRoomStatus.Name);
			form.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => currentRoomStatus.Name = value));
			form.AddComponentParameter(62, "ValueExpression", (Expression<Func<string>>)(() => currentRoomStatus.Name));
			form.CloseComponent();
			form.OpenComponent<ValidationMessage<string>>(64);
			form.AddComponentParameter(65, "For", (Expression<Func<string>>)(() => currentRoomStatus.Name));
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
		roomStatuses = await roomStatusService.GetRoomStatusesAsync();
		// Both fields now refer to one list, which is what the ReferenceEquals check in
		// HandleRoomStatusSubmit relies on.
		filteredRoomStatuses = roomStatuses;
	}

	private void SearchRoomStatuses(ChangeEventArgs e)
	{
		searchTerm = e.Value.ToString();
		// Empty or whitespace-only input restores the full list by reference instead of filtering.
		if (string.IsNullOrWhiteSpace(searchTerm))
		{
			filteredRoomStatuses = roomStatuses;
		}
		else
		{
			// Substring match without regard to case, e.g. the term "vol" keeps a status named
			// "Volný".
			filteredRoomStatuses = roomStatuses
				.Where(x => x.Name.Contains(searchTerm, StringComparison.OrdinalIgnoreCase))
				.ToList();
		}
	}

	private void EditRoomStatus(RoomStatusViewModel status)
	{
		// Editing happens in place: the form writes straight into the grid's row object, so the
		// grid shows the changes before they are saved.
		currentRoomStatus = status;
		editMode = true;
	}

	private async Task DeleteRoomStatus(int id)
	{
		// The service is called only for an id that is present in the loaded list.
		var status = roomStatuses.FirstOrDefault(x => x.Id == id);
		if (status is not null)
		{
			await roomStatusService.DeleteRoomStatusAsync(id);
			roomStatuses.Remove(status);
			// When both fields refer to the same list this second Remove finds nothing and does
			// nothing.
			filteredRoomStatuses.Remove(status);
		}
	}

	private async Task HandleRoomStatusSubmit()
	{
		if (editMode)
		{
			await roomStatusService.UpdateRoomStatusAsync(currentRoomStatus);
		}
		else
		{
			await roomStatusService.CreateRoomStatusAsync(currentRoomStatus);
			filteredRoomStatuses.Add(currentRoomStatus);
			// Without a search the two fields are one list, so a second Add would list the new
			// status twice.
			if (!ReferenceEquals(filteredRoomStatuses, roomStatuses))
			{
				roomStatuses.Add(currentRoomStatus);
			}
		}

		editMode = false;
		// Always returns to add mode with an empty model, whichever branch ran.
		currentRoomStatus = new RoomStatusViewModel();
	}
}
