/*
 * Reads, creates, edits, cancels and deletes reservations through the EF Core context, with
 * AutoMapper turning entities into view models. List reads project straight into
 * ReservationViewModel in SQL, ordered by check-in. The detail read loads the related graph and
 * then derives the invoice flags. Create and update both go through FillAsync, which checks the
 * dates, rejects overlap with other non-canceled stays found by GetReservedDatesAsync, rebuilds
 * the service lines and recomputes the total. Cancel only changes the status id, while delete
 * removes the row, and each write ends in one SaveChangesAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using BelmeLix.Application.DTO.Enums;
using BelmeLix.Application.ViewModels;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class ReservationService(BelmeLixDbContext context, IMapper mapper) : BelmeLix.Application.Interfaces.IReservationService
{
    /// <summary>
    /// Gives the same result as GetReservationByIdAsync, which it calls.
    /// </summary>
    public Task<DetailReservationViewModel?> GetById(int id) => GetReservationByIdAsync(id);

    /// <summary>The seeded status of a running reservation; pages offer a cancel only for it.</summary>
    public const int ConfirmedStatusId = 1;
    /// <summary>
    /// GetReservedDatesAsync skips reservations with this status, so a canceled stay frees its
    /// nights. CancelReservationAsync writes it.
    /// </summary>
    public const int CanceledStatusId = 2;

    /// <summary>
    /// ProjectTo builds the SELECT from the mapping, so only the mapped columns are read and no
    /// entities are tracked.
    /// </summary>
    public async Task<List<ReservationViewModel>> GetReservationsAsync() =>
        await context.Reservations.OrderBy(r => r.CheckIn)
            .ProjectTo<ReservationViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task<List<ReservationViewModel>> GetReservationsByCustomerIdAsync(int customerId) =>
        await context.Reservations.Where(r => r.CustomerId == customerId).OrderBy(r => r.CheckIn)
            .ProjectTo<ReservationViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task<DetailReservationViewModel?> GetReservationByIdAsync(int id)
    {
        // AsSplitQuery loads each included collection with its own SQL query. This avoids one join
        // multiplying rows across Guests, Services and Invoices.
        var reservation = await context.Reservations
            .Include(r => r.Customer).ThenInclude(c => c!.Person)
            .Include(r => r.Room).ThenInclude(r => r!.RoomType)
            .Include(r => r.ReservationStatus).Include(r => r.Currency)
            .Include(r => r.Guests).ThenInclude(g => g.Person)
            .Include(r => r.Services).ThenInclude(s => s.Service)
            .Include(r => r.Invoices)
            .AsSplitQuery().SingleOrDefaultAsync(r => r.Id == id);
        if (reservation == null)
            return null;
        var detail = mapper.Map<DetailReservationViewModel>(reservation);
        // Canceled and soft-deleted invoices are left out. For example, one Paid and one Canceled
        // invoice leave a count of 1, so HasInvoice and IsInvoicePaid are both true.
        var invoices = reservation.Invoices.Where(i => i.Status != InvoiceStatus.Canceled && !i.IsDeleted).ToList();
        detail.HasInvoice = invoices.Count > 0;
        // All returns true on an empty list, so the HasInvoice guard keeps IsInvoicePaid false
        // when no invoice is left.
        detail.IsInvoicePaid = detail.HasInvoice && invoices.All(i => i.Status == InvoiceStatus.Paid);
        return detail;
    }

    /// <summary>Keeps the reservation but marks it canceled.</summary>
    public async Task CancelReservationAsync(int id)
    {
        var reservation = await context.Reservations.SingleOrDefaultAsync(r => r.Id == id);
        if (reservation == null)
            return;
        // The row and its price stay; only the status changes, and the room's nights become free
        // for other bookings.
        reservation.ReservationStatusId = CanceledStatusId;
        await context.SaveChangesAsync();
    }

    public async Task DeleteReservationAsync(int id)
    {
        // An unknown id is ignored without error, both here and in CancelReservationAsync.
        var reservation = await context.Reservations.SingleOrDefaultAsync(r => r.Id == id);
        if (reservation == null)
            return;
        context.Reservations.Remove(reservation);
        await context.SaveChangesAsync();
    }

    /// <summary>Nights between the two dates times the room's nightly price.</summary>
    public static decimal StayPrice(decimal nightlyPrice, DateTime checkIn, DateTime checkOut) =>
        Math.Max(0, (checkOut.Date - checkIn.Date).Days) * nightlyPrice;

    /// <summary>
    /// Read-only list with no tracking, in Id order.
    /// </summary>
    public async Task<List<ReservationStatus>> GetReservationStatusesAsync() =>
        await context.ReservationStatuses.AsNoTracking().OrderBy(s => s.Id).ToListAsync();

    /// <summary>The nights the room is taken by other running reservations (check-out day stays free).</summary>
    public async Task<List<DateTime>> GetReservedDatesAsync(int roomId, int exceptReservationId = 0)
    {
        // Excludes the reservation being edited (by its id) and every canceled one.
        var stays = await context.Reservations
            .Where(r => r.RoomId == roomId && r.Id != exceptReservationId && r.ReservationStatusId != CanceledStatusId)
            .Select(r => new { r.CheckIn, r.CheckOut }).ToListAsync();
        // Turns each stay into its nights. Check-in on day 10 and check-out on day 13 give days
        // 10, 11 and 12, so day 13 stays free for a new arrival. A reversed pair gives 0 nights,
        // and Distinct merges overlapping stays.
        return stays.SelectMany(r => Enumerable.Range(0, Math.Max(0, (r.CheckOut.Date - r.CheckIn.Date).Days))
            .Select(d => r.CheckIn.Date.AddDays(d))).Distinct().OrderBy(d => d).ToList();
    }

    /// <summary>Saves a new reservation and writes its new Id back into the form.</summary>
    public async Task CreateReservationAsync(ReservationFormViewModel model)
    {
        // CreatedAt is set only here; updates leave it as stored.
        var reservation = new Reservation { CreatedAt = DateTime.Now };
        // If FillAsync throws, the entity is never added, so nothing is saved.
        await FillAsync(reservation, model);
        context.Reservations.Add(reservation);
        await context.SaveChangesAsync();
        // The database assigns the Id during SaveChangesAsync.
        model.Id = reservation.Id;
    }

    public async Task UpdateReservationAsync(ReservationFormViewModel model)
    {
        // Services are loaded so that FillAsync can drop or adjust existing lines. SingleAsync
        // throws when the id is unknown.
        var reservation = await context.Reservations.Include(r => r.Services).SingleAsync(r => r.Id == model.Id);
        await FillAsync(reservation, model);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Checks the dates against the room's other stays and prices the stay: room and meal plan per night,
    /// per-night services per night, others once.
    /// </summary>
    private async Task FillAsync(Reservation reservation, ReservationFormViewModel model)
    {
        // .Value throws if a date is null. Only the date part is kept.
        var checkIn = model.CheckIn!.Value.Date;
        var checkOut = model.CheckOut!.Value.Date;
        // Same rule as ReservationFormViewModel.ValidateDates, enforced here as well for callers
        // that skip model validation.
        if (checkOut <= checkIn)
            throw new InvalidOperationException("Datum odjezdu musí být po datu příjezdu.");
        // Passing model.Id stops an edited reservation from clashing with its own nights. On
        // create the Id is 0.
        var reserved = await GetReservedDatesAsync(model.RoomId, model.Id);
        // The new stay takes the nights from checkIn up to the day before checkOut. Against an
        // existing stay on days 10–13, a new stay on days 13–15 checks days 13 and 14 and does not
        // clash.
        if (reserved.Any(d => d >= checkIn && d < checkOut))
            throw new InvalidOperationException("Pokoj je v tomto termínu již rezervován.");

        // SingleAsync throws if the room does not exist.
        var room = await context.Rooms.SingleAsync(r => r.Id == model.RoomId);
        var nights = (checkOut - checkIn).Days;
        // An unknown meal plan id gives null, so MealPlanId is stored as null and nothing is added
        // to the price.
        var mealPlan = model.MealPlanId is int mealPlanId ? await context.MealPlans.SingleOrDefaultAsync(m => m.Id == mealPlanId) : null;
        // Selected ids with no matching service are dropped.
        var services = await context.Services.Where(s => model.ServiceIds.Contains(s.Id)).ToListAsync();

        reservation.CustomerId = model.CustomerId;
        reservation.RoomId = model.RoomId;
        reservation.CheckIn = checkIn;
        reservation.CheckOut = checkOut;
        reservation.SpecialRequest = model.SpecialRequest;
        reservation.ReservationStatusId = model.ReservationStatusId;
        reservation.MealPlanId = mealPlan?.Id;
        // Without a chosen currency, the room's currency is used.
        reservation.CurrencyId = model.CurrencyId ?? room.CurrencyId;
        // Drops the lines whose service is no longer selected.
        reservation.Services.RemoveAll(s => !model.ServiceIds.Contains(s.ServiceId));
        // Kept per-night lines get their quantity reset to the new night count. Their stored
        // UnitPrice is kept.
        foreach (var kept in reservation.Services.Where(k => services.Any(s => s.Id == k.ServiceId && s.IsPerNight)))
            kept.Quantity = nights;
        // New lines take the service's current price, with a quantity of nights for per-night
        // services and 1 otherwise.
        foreach (var service in services.Where(s => reservation.Services.All(x => x.ServiceId != s.Id)))
            reservation.Services.Add(new Domain.Entities.ReservationService { ServiceId = service.Id, UnitPrice = service.Price, Quantity = service.IsPerNight ? nights : 1 });
        // Example: a room at 1000 plus a meal plan at 200 for 3 nights gives 3600. Adding a
        // per-night service at 50 (150) and a one-time service at 300 makes a total of 4050.
        reservation.TotalPrice = StayPrice(room.Price + (mealPlan?.DailyPrice ?? 0), checkIn, checkOut)
            + reservation.Services.Sum(s => s.UnitPrice * s.Quantity);
    }
}
