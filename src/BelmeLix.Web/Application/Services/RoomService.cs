/*
 * Reads, prices, creates, updates and deletes rooms. The list is projected in SQL and ordered by
 * room number. The detail read loads the type, status, currency and amenities before mapping. On
 * both create and update, the room's amenities are replaced by the set loaded for the form's
 * AmenityIds, and the new Id is written back into the form on create.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using BelmeLix.Application.Models;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class RoomService(BelmeLixDbContext context, IMapper mapper)
{
    public async Task<List<RoomViewModel>> GetRoomsAsync() =>
        await context.Rooms.OrderBy(r => r.RoomNumber)
            .ProjectTo<RoomViewModel>(mapper.ConfigurationProvider).ToListAsync();

    /// <summary>Nights between the dates × the room's price; null when the room doesn't exist.</summary>
    public async Task<StayPrice?> GetStayPriceAsync(int roomId, DateTime checkIn, DateTime checkOut)
    {
        // Currency is included only to supply the symbol.
        var room = await context.Rooms.Include(r => r.Currency).SingleOrDefaultAsync(r => r.Id == roomId);
        if (room == null)
            return null;
        // Counts nights the same way as ReservationService.StayPrice but prices the room alone,
        // with no meal plan or services. Days 1 to 4 give 3 nights, so a price of 500 totals 1500;
        // reversed dates give 0.
        var nights = Math.Max(0, (checkOut.Date - checkIn.Date).Days);
        return new StayPrice
        {
            RoomNumber = room.RoomNumber, Nights = nights, PricePerNight = room.Price,
            Total = nights * room.Price, CurrencySymbol = room.Currency?.Symbol
        };
    }

    public async Task DeleteRoomAsync(int id)
    {
        // An unknown id is ignored without error.
        var room = await context.Rooms.SingleOrDefaultAsync(r => r.Id == id);
        if (room == null)
            return;
        context.Rooms.Remove(room);
        await context.SaveChangesAsync();
    }

    public async Task<DetailRoomViewModel?> GetRoomByIdAsync(int id)
    {
        var room = await context.Rooms.Include(r => r.RoomType).Include(r => r.RoomStatus)
            .Include(r => r.Currency).Include(r => r.Amenities).SingleOrDefaultAsync(r => r.Id == id);
        // Returns null for an unknown id.
        return room == null ? null : mapper.Map<DetailRoomViewModel>(room);
    }

    /// <summary>Saves a new room and writes its new Id back into the form.</summary>
    public async Task CreateRoomAsync(RoomFormViewModel model)
    {
        // The mapper builds a new entity from the form. With Id 0, the database assigns one on
        // save.
        var room = mapper.Map<Room>(model);
        // Ids with no matching amenity are dropped.
        room.Amenities = await context.Amenities.Where(a => model.AmenityIds.Contains(a.Id)).ToListAsync();
        context.Rooms.Add(room);
        await context.SaveChangesAsync();
        model.Id = room.Id;
    }

    public async Task UpdateRoomAsync(RoomFormViewModel model)
    {
        // The current amenities are loaded so that EF Core can see which links to remove when the
        // collection is replaced below.
        var room = await context.Rooms.Include(r => r.Amenities).SingleAsync(r => r.Id == model.Id);
        // Copies the form values onto the tracked entity.
        mapper.Map(model, room);
        room.Amenities = await context.Amenities.Where(a => model.AmenityIds.Contains(a.Id)).ToListAsync();
        await context.SaveChangesAsync();
    }
}
