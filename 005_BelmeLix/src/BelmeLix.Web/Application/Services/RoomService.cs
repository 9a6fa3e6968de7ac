using AutoMapper;
using AutoMapper.QueryableExtensions;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

public class RoomService(BelmeLixDbContext context, IMapper mapper)
{
    public async Task<List<RoomViewModel>> GetRoomsAsync() =>
        await context.Rooms.OrderBy(r => r.RoomNumber)
            .ProjectTo<RoomViewModel>(mapper.ConfigurationProvider).ToListAsync();

    public async Task DeleteRoomAsync(int id)
    {
        var room = await context.Rooms.SingleOrDefaultAsync(r => r.Id == id);
        if (room == null)
            return;
        context.Rooms.Remove(room);
        await context.SaveChangesAsync();
    }
}
