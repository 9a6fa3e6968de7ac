/*
 * Tests the dashboard and the home page against the seeded database. Totals and last-month revenue
 * from DashBoardService are compared with counts and sums taken directly through
 * BelmeLixDbContext. Cancelling a confirmed reservation must change its status rather than remove
 * it. The home page's check-in column must sort by date.
 */
using BelmeLix.Application.Services;
using BelmeLix.Application.ViewModels;
using BelmeLix.Infrastructure.Persistence;
using BelmeLix.Web.Components.Pages;
using Bunit;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Tests;

[Collection("app")]
public class DashboardTests(AppFactory app)
{
    [Fact]
    public async Task TotalsAndRevenueComeFromTheDatabase()
    {
        using var scope = app.Scope();
        var dashboard = app.Get<DashBoardService>(scope);
        var db = app.Get<BelmeLixDbContext>(scope);

        Assert.Equal(await db.Customers.CountAsync(), await dashboard.GetTotalCustomers());
        Assert.Equal(await db.Reservations.CountAsync(), await dashboard.GetTotalReservations());
        Assert.Equal(await db.Rooms.CountAsync(), await dashboard.GetTotalRooms());
        var payments = await db.Payments.ToListAsync();
        // Revenue counts payments dated on or after the same day one month ago; requiring a
        // positive sum keeps a dashboard that returns zero from passing against an empty set.
        var expected = payments.Where(p => p.Date >= DateTime.Today.AddMonths(-1)).Sum(p => p.Amount);
        Assert.True(expected > 0);
        Assert.Equal(expected, await dashboard.GetRevenueFromLastMonth());
    }

    [Fact]
    public async Task CancelKeepsReservationButMarksItCanceled()
    {
        using var scope = app.Scope();
        var reservations = app.Get<ReservationService>(scope);
        // Takes the first reservation in confirmed status; First throws if the seed has none.
        var id = (await reservations.GetReservationsAsync()).First(r => r.ReservationStatusId == ReservationService.ConfirmedStatusId).Id;

        await reservations.CancelReservationAsync(id);

        var detail = await reservations.GetReservationByIdAsync(id);
        Assert.Equal(ReservationService.CanceledStatusId, detail!.ReservationStatusId);
        Assert.Equal("Zrušená", detail.ReservationStatusName);
    }

    [Fact]
    public async Task TodaysGridSortsByCheckInDate()
    {
        using var scope = app.Scope();
        var customers = app.Get<CustomerService>(scope);
        var rooms = await app.Get<RoomService>(scope).GetRoomsAsync();
        var year = DateTime.Today.Year;
        // As text the later check-in (1 January) sorts before the earlier one (31 December).
        foreach (var (last, room, checkIn) in new[] { ("Drivejsi", "101", new DateTime(year - 2, 12, 31)), ("Pozdejsi", "201", new DateTime(year - 1, 1, 1)) })
        {
            var customer = CustomerTests.Form(last);
            await customers.CreateCustomer(customer);
            // Each long stay gets its own room, 101 or 201, and runs to tomorrow, so both rows are
            // present today.
            await app.Get<ReservationService>(scope).CreateReservationAsync(new ReservationFormViewModel
                { CustomerId = customer.Id, RoomId = rooms.Single(r => r.RoomNumber == room).Id, CheckIn = checkIn, CheckOut = DateTime.Today.AddDays(1) });
        }
        await using var pages = app.Pages(scope);
        var home = pages.Render<Home>();

        // One click on the sort button in the Check In header; the assertion below expects
        // ascending dates.
        home.FindAll("th").Single(th => th.TextContent.Contains("Check In")).QuerySelector("button.col-title")!.Click();

        // The last word of each row's first cell is the last name; filtering to the two test
        // customers keeps seeded rows out of the order check.
        var names = home.FindAll("tbody tr").Select(tr => tr.QuerySelector("td")!.TextContent.Trim().Split(' ').Last());
        Assert.Equal(["Drivejsi", "Pozdejsi"], names.Where(n => n is "Drivejsi" or "Pozdejsi"));
    }
}
