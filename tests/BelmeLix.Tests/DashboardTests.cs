using BelmeLix.Application.Services;
using BelmeLix.Infrastructure.Persistence;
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
        var expected = payments.Where(p => p.Date >= DateTime.Today.AddMonths(-1)).Sum(p => p.Amount);
        Assert.True(expected > 0);
        Assert.Equal(expected, await dashboard.GetRevenueFromLastMonth());
    }

    [Fact]
    public async Task CancelKeepsReservationButMarksItCanceled()
    {
        using var scope = app.Scope();
        var reservations = app.Get<ReservationService>(scope);
        var id = (await reservations.GetReservationsAsync()).First(r => r.ReservationStatusId == ReservationService.ConfirmedStatusId).Id;

        await reservations.CancelReservationAsync(id);

        var detail = await reservations.GetReservationByIdAsync(id);
        Assert.Equal(ReservationService.CanceledStatusId, detail!.ReservationStatusId);
        Assert.Equal("Zrušená", detail.ReservationStatusName);
    }
}
