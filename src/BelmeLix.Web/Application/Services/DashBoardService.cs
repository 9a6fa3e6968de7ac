using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class DashBoardService(BelmeLixDbContext context)
{
    public Task<int> GetTotalCustomers() => context.Customers.CountAsync();

    public Task<int> GetTotalReservations() => context.Reservations.CountAsync();

    public Task<int> GetTotalRooms() => context.Rooms.CountAsync();

    /// <summary>
    /// Payments received in the last month (today included). SQLite cannot sum decimals, so
    /// the amounts are summed after the query.
    /// </summary>
    public async Task<decimal> GetRevenueFromLastMonth()
    {
        var since = DateTime.Today.AddMonths(-1);
        var amounts = await context.Payments.Where(p => p.Date >= since).Select(p => p.Amount).ToListAsync();
        return amounts.Sum();
    }
}
