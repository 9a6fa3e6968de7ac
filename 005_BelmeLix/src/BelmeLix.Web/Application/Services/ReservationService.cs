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
    public Task<DetailReservationViewModel?> GetById(int id) => GetReservationByIdAsync(id);

    /// <summary>The seeded status of a running reservation; pages offer a cancel only for it.</summary>
    public const int ConfirmedStatusId = 1;
    public const int CanceledStatusId = 2;

    public async Task<List<ReservationViewModel>> GetReservationsAsync() =>
        await context.Reservations.OrderBy(r => r.CheckIn)
            .ProjectTo<ReservationViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task<List<ReservationViewModel>> GetReservationsByCustomerIdAsync(int customerId) =>
        await context.Reservations.Where(r => r.CustomerId == customerId).OrderBy(r => r.CheckIn)
            .ProjectTo<ReservationViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task<DetailReservationViewModel?> GetReservationByIdAsync(int id)
    {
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
        var invoices = reservation.Invoices.Where(i => i.Status != InvoiceStatus.Canceled && !i.IsDeleted).ToList();
        detail.HasInvoice = invoices.Count > 0;
        detail.IsInvoicePaid = detail.HasInvoice && invoices.All(i => i.Status == InvoiceStatus.Paid);
        return detail;
    }

    /// <summary>Keeps the reservation but marks it canceled.</summary>
    public async Task CancelReservationAsync(int id)
    {
        var reservation = await context.Reservations.SingleOrDefaultAsync(r => r.Id == id);
        if (reservation == null)
            return;
        reservation.ReservationStatusId = CanceledStatusId;
        await context.SaveChangesAsync();
    }

    public async Task DeleteReservationAsync(int id)
    {
        var reservation = await context.Reservations.SingleOrDefaultAsync(r => r.Id == id);
        if (reservation == null)
            return;
        context.Reservations.Remove(reservation);
        await context.SaveChangesAsync();
    }

    /// <summary>Nights between the two dates times the room's nightly price.</summary>
    public static decimal StayPrice(decimal nightlyPrice, DateTime checkIn, DateTime checkOut) =>
        Math.Max(0, (checkOut.Date - checkIn.Date).Days) * nightlyPrice;
}
