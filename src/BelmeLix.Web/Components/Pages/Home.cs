/*
 * A signed-in dashboard page built by hand as a Blazor render tree. It shows four totals, a month
 * calendar and a paged table of the reservations for the selected day. OnInitializedAsync loads
 * the totals from DashBoardService and all reservations from ReservationService into bookings.
 * Every calendar dot and every table row is derived from bookings, and the table rows are
 * recomputed whenever the day, the search text or the list changes. Deleting takes two steps:
 * OpenDeleteConfirmation stores the id and shows DeleteModal, then HandleModalClose acts on the
 * modal's answer.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.DashBoard;
using BelmeLix.Web.Components.Pages.Modals;
using Microsoft.AspNetCore.Components.QuickGrid;

namespace BelmeLix.Web.Components.Pages
{
    /// <summary>
    /// Unauthenticated users are kept off the page, which is served at the site root.
    /// </summary>
    [Authorize]
    [Route("/")]
    [InteractiveServerRenderMode]
    public class Home : ComponentBase
    {
        [Inject] private ReservationService ReservationService { get; set; } = null!;

        [Inject] private DashBoardService DashBoardService { get; set; } = null!;

        [Inject] private NavigationManager NavigationManager { get; set; } = null!;

        /// <summary>
        /// These four totals are set once during initialization and are not recomputed after a
        /// deletion.
        /// </summary>
        private int totalCustomers;
        private int totalReservations;
        private int totalRooms;
        private decimal totalRevenue;
        
        private DashBoardViewModel dashBoardViewModel = new DashBoardViewModel();

        /// <summary>
        /// This pair carries state from OpenDeleteConfirmation to HandleModalClose, which reads the
        /// stored id when the modal closes.
        /// </summary>
        private bool isDeleteModalVisible = false;
        private int reservationIdToDelete;

        /// <summary>
        /// currentMonth only picks which month the grid shows, because its day and time are ignored
        /// there. selectedDay picks which reservations the table lists. Both start at local time
        /// now.
        /// </summary>
        private DateTime currentMonth = DateTime.Now;
        private DateTime selectedDay = DateTime.Now;
        /// <summary>
        /// bookings holds every loaded reservation. selectedDayBookings is a new filtered list
        /// built from it, never edited in place.
        /// </summary>
        private List<ReservationViewModel> bookings = new List<ReservationViewModel>();
        private List<ReservationViewModel> selectedDayBookings = new List<ReservationViewModel>();
        
        private string? searchTerm;
        
        /// <summary>
        /// The grid and the Paginator share this one instance so they agree on the current page, at
        /// five rows per page.
        /// </summary>
        private PaginationState paginationState = new PaginationState { ItemsPerPage = 5 };

        /// <summary>
        /// Sequence numbers are constants per source position, as Blazor's diffing expects. Inside
        /// the calendar loop every cell reuses 34 to 39.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Dashboard - Hotel Management")));
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row g-3 g-md-4");
            builder.AddContent(7, StatCard("bi bi-people-fill", "Počet zákazníků", totalCustomers));
            builder.AddContent(8, StatCard("bi bi-calendar-check", "Počet rezervací", totalReservations));
            builder.AddContent(9, StatCard("bi bi-house-door", "Počet pokojů", totalRooms));
            // StatCard takes object, so the decimal revenue fits beside the int counts. Only this
            // card gets a suffix.
            builder.AddContent(10, StatCard("bi bi-cash", "Příjem za poslední měsíc", totalRevenue, " Kč"));
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "row mt-4");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-lg-12");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "card border-0 shadow-sm");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card-body px-2 px-md-4");
            builder.AddMarkupContent(19, "<h3 class=\"text-center mb-4 page-title\">Kalendář rezervací</h3>");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "d-flex justify-content-between align-items-center mb-3");
            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "class", "btn btn-outline-secondary");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToPreviousMonth));
            builder.AddMarkupContent(25, "←");
            builder.CloseElement();
            builder.OpenElement(26, "h4");
            builder.AddContent(27, currentMonth.ToString("MMMM yyyy"));
            builder.CloseElement();
            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "class", "btn btn-outline-secondary");
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToNextMonth));
            builder.AddMarkupContent(31, "→");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "calendar-grid mb-4");
            // The grid is rebuilt on every render. Each of its 42 cells scans all bookings for
            // HasBookings.
            foreach (var week in GetCalendarGrid())
            {
                foreach (var day in week)
                {
                    builder.OpenElement(34, "div");
                    // When neither flag is set, the class value is "calendar-day" followed by two
                    // spaces.
                    builder.AddAttribute(35, "class", "calendar-day " + (day.IsToday ? "today" : "") + " " + (day.IsSelected ? "selected" : ""));
                    // The foreach variable is fresh on each pass, so each cell's lambda selects
                    // its own date.
                    builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectDay(day.Date)));
                    builder.OpenElement(37, "span");
                    builder.AddContent(38, day.Date.Day);
                    builder.CloseElement();
                    if (day.HasBookings)
                    {
                        builder.AddMarkupContent(39, "<div class=\"booking-dot\"></div>");
                    }
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "table-responsive");
            builder.OpenComponent<QuickGrid<ReservationViewModel>>(42);
            // QuickGrid sorts and pages this in-memory queryable itself. Replacing the list gives
            // it new items on the next render.
            builder.AddComponentParameter(43, "Items", selectedDayBookings.AsQueryable());
            builder.AddComponentParameter(44, "Pagination", paginationState);
            builder.AddComponentParameter(45, "Class", "w-100");
            builder.AddComponentParameter(46, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
            builder.OpenComponent<Paginator>(47);
            builder.AddComponentParameter(48, "State", paginationState);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The modal stays in the tree and is shown or hidden only through IsVisible. OnClose
            // reports true for a confirmation.
            builder.OpenComponent<DeleteModal>(49);
            builder.AddComponentParameter(50, "Title", "Smazání rezervace");
            builder.AddComponentParameter(51, "ActionType", "DeleteReservation");
            builder.AddComponentParameter(52, "IsVisible", isDeleteModalVisible);
            builder.AddComponentParameter(53, "OnClose", EventCallback.Factory.Create<bool>(this, HandleModalClose));
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<PropertyColumn<ReservationViewModel, string>>(0);
            columns.AddComponentParameter(1, "Title", "Zákazník");
            // The same expression supplies both the cell text and the sort key.
            columns.AddComponentParameter(2, "Property", (Expression<Func<ReservationViewModel, string>>)(x => x.CustomerName));
            columns.AddComponentParameter(3, "Sortable", true);
            columns.AddComponentParameter(4, "ColumnOptions", (RenderFragment)(options =>
            {
                options.OpenElement(0, "input");
                options.AddAttribute(1, "type", "search");
                options.AddAttribute(2, "autofocus");
                options.AddAttribute(3, "class", "form-control");
                // oninput filters on every keystroke through SearchCustomers. The onchange binder
                // also writes searchTerm when the field commits, and SetUpdatesAttributeName marks
                // value as changed by the browser.
                options.AddAttribute(4, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, SearchCustomers));
                options.AddAttribute(5, "placeholder", "Hledat zákazníka");
                options.AddAttribute(6, "value", BindConverter.FormatValue(searchTerm));
                options.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, value => searchTerm = value, searchTerm));
                options.SetUpdatesAttributeName("value");
                options.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ReservationViewModel, DateOnly>>(5);
            columns.AddComponentParameter(6, "Title", "Check In");
            // Converting to DateOnly drops the time, so the column shows and sorts by date alone.
            columns.AddComponentParameter(7, "Property", (Expression<Func<ReservationViewModel, DateOnly>>)(x => DateOnly.FromDateTime(x.CheckIn)));
            columns.AddComponentParameter(8, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ReservationViewModel, DateOnly>>(9);
            columns.AddComponentParameter(10, "Title", "Check Out");
            columns.AddComponentParameter(11, "Property", (Expression<Func<ReservationViewModel, DateOnly>>)(x => DateOnly.FromDateTime(x.CheckOut)));
            columns.AddComponentParameter(12, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<PropertyColumn<ReservationViewModel, string>>(13);
            columns.AddComponentParameter(14, "Title", "Status");
            columns.AddComponentParameter(15, "Property", (Expression<Func<ReservationViewModel, string>>)(x => x.ReservationStatusName));
            columns.AddComponentParameter(16, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<ReservationViewModel>>(17);
            columns.AddComponentParameter(18, "Title", "Cena");
            columns.AddComponentParameter(19, "ChildContent", (RenderFragment<ReservationViewModel>)(context => cell =>
            {
                cell.OpenElement(0, "div");
                // The price is formatted with two decimals using the current culture's separator.
                // For example, 1500 shows as 1500.00 (or 1500,00), followed by the symbol only
                // when one exists.
                if (context.CurrencySymbol != null)
                {
                    cell.AddContent(1, $"{context.TotalPrice:0.00} {context.CurrencySymbol}");
                }
                else
                {
                    cell.AddContent(2, $"{context.TotalPrice:0.00}");
                }
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<TemplateColumn<ReservationViewModel>>(20);
            columns.AddComponentParameter(21, "Title", "Akce");
            columns.AddComponentParameter(22, "ChildContent", (RenderFragment<ReservationViewModel>)(context => cell =>
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "d-inline-flex");
                cell.OpenElement(2, "button");
                cell.AddAttribute(3, "class", "btn text-primary");
                // Each row's lambdas capture that row's Id, so the buttons act on their own
                // reservation.
                cell.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToReservationDetail(context.Id)));
                cell.AddMarkupContent(5, "<i class=\"bi bi-search\"></i>");
                cell.CloseElement();
                cell.OpenElement(6, "button");
                cell.AddAttribute(7, "class", "btn text-danger");
                cell.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenDeleteConfirmation(context.Id)));
                cell.AddMarkupContent(9, "<i class=\"bi bi-trash\"></i>");
                cell.CloseElement();
                cell.CloseElement();
            }));
            columns.CloseComponent();
        }

        /// <summary>
        /// icon, label and suffix are placed as raw markup, not as encoded text. value goes through
        /// AddContent and is encoded.
        /// </summary>
        private static RenderFragment StatCard(string icon, string label, object value, string? suffix = null) => card =>
        {
            card.OpenElement(0, "div");
            card.AddAttribute(1, "class", "col-12 col-sm-6 col-lg-3");
            card.OpenElement(2, "div");
            card.AddAttribute(3, "class", "card border-0 shadow-sm");
            card.OpenElement(4, "div");
            card.AddAttribute(5, "class", "card-body");
            card.AddMarkupContent(6, $"<p><i class=\"{icon}\"></i> {label}</p>");
            card.OpenElement(7, "h3");
            card.AddContent(8, value);
            if (suffix != null)
            {
                card.AddMarkupContent(9, suffix);
            }
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
            card.CloseElement();
        };

        protected override async Task OnInitializedAsync()
        {
            // The calls are awaited one after another. Blazor renders once before this method
            // finishes, so the cards first show zeros and the table first shows nothing.
            totalCustomers = await DashBoardService.GetTotalCustomers();
            totalReservations = await DashBoardService.GetTotalReservations();
            totalRooms = await DashBoardService.GetTotalRooms();
            totalRevenue = await DashBoardService.GetRevenueFromLastMonth();

            bookings = await ReservationService.GetReservationsAsync();
            // The table is built here so it lists the reservations active today as soon as the
            // data arrives.
            UpdateSelectedDayBookings();
        }
        
        private void OpenDeleteConfirmation(int reservationId)
        {
            reservationIdToDelete = reservationId;
            isDeleteModalVisible = true;
        }
        
        private async Task HandleModalClose(bool result)
        {
            // The lookup uses the id stored by OpenDeleteConfirmation.
            var reservation = bookings.FirstOrDefault(r => r.Id == reservationIdToDelete);
            isDeleteModalVisible = false;
            // Only a true result cancels through the service, drops the entry from bookings and
            // rebuilds the table. The calendar dots follow on the next render because they are
            // computed from bookings. With a false result the modal just hides.
            if (result)
            {
                await ReservationService.CancelReservationAsync(reservationIdToDelete);
                bookings.Remove(reservation!);
                UpdateSelectedDayBookings();
            }
        }
        
        private void SearchCustomers(ChangeEventArgs e)
        {
            searchTerm = e.Value?.ToString();
            // The list is rebuilt from bookings before filtering, so shortening the term brings
            // rows back. For example, after "Nov", typing "No" filters the whole day again rather
            // than the previous result.
            UpdateSelectedDayBookings();

            if (!string.IsNullOrWhiteSpace(searchTerm))
            {
                // The match is a case-insensitive substring test on the customer name. An empty or
                // whitespace term leaves the day's full list.
                selectedDayBookings = selectedDayBookings
                    .Where(r => r.CustomerName.Contains(searchTerm, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }
        }
        
        private void NavigateToReservationDetail(int id)
        {
            // The route segment is the reservation id.
            NavigationManager.NavigateTo($"/rezervace/{id}");
        }

        private void GoToPreviousMonth()
        {
            // AddMonths clamps the day where needed, so January 31 becomes the last day of
            // February. Only the year and month matter to the grid. selectedDay is unchanged, so
            // the table keeps showing the same day.
            currentMonth = currentMonth.AddMonths(-1);
        }

        private void GoToNextMonth()
        {
            currentMonth = currentMonth.AddMonths(1);
        }

        private void SelectDay(DateTime date)
        {
            // Only selectedDay changes. The calendar's highlight follows on the next render
            // through IsSelected.
            selectedDay = date;
            UpdateSelectedDayBookings();
        }

        private void UpdateSelectedDayBookings()
        {
            // This ignores searchTerm, so a day change or a deletion shows the day's unfiltered
            // list while the text stays in the box. The range is half-open: a stay from the 10th
            // to the 12th matches the 10th and 11th but not the checkout day.
            selectedDayBookings = bookings
                .Where(b => selectedDay.Date >= b.CheckIn.Date && selectedDay.Date < b.CheckOut.Date)
                .ToList();
        }

        private List<List<CalendarDay>> GetCalendarGrid()
        {
            var calendar = new List<List<CalendarDay>>();
            // The grid starts on the 1st itself, not at the start of its week, so the first cell
            // is always the 1st whatever its weekday. Six rows of seven give 42 cells, which run
            // into the next month. For a 28-day February, the cells cover February 1 to March 14.
            var firstDayOfMonth = new DateTime(currentMonth.Year, currentMonth.Month, 1);
            var startDay = firstDayOfMonth;
            for (int week = 0; week < 6; week++)
            {
                var weekDays = new List<CalendarDay>();
                for (int dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
                {
                    // Every date is an offset from the 1st: cell (week, dayOfWeek) is week times 7
                    // plus dayOfWeek days later.
                    var day = startDay.AddDays(week * 7 + dayOfWeek);
                    weekDays.Add(new CalendarDay
                    {
                        Date = day,
                        IsToday = day.Date == DateTime.Now.Date,
                        IsSelected = day.Date == selectedDay.Date,
                        HasBookings = bookings.Any(b => day.Date >= b.CheckIn.Date && day.Date < b.CheckOut.Date)
                    });
                }
                calendar.Add(weekDays);
            }
            return calendar;
        }

        /// <summary>
        /// Holds one cell's data, recreated on every render and not kept between renders.
        /// </summary>
        private class CalendarDay
        {
            public DateTime Date { get; set; }
            public bool IsToday { get; set; }
            public bool IsSelected { get; set; }
            public bool HasBookings { get; set; }
        }

        private sealed class InteractiveServerRenderModeAttribute : RenderModeAttribute
        {
            /// <summary>
            /// Supplies the server-interactive mode used by the attribute on the class.
            /// </summary>
            public override IComponentRenderMode Mode => RenderMode.InteractiveServer;
        }
    }
}
