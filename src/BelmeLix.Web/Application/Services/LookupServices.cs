/*
 * Provides generic list, get, create, update and delete over small reference tables, with thin
 * public wrappers for amenities, currencies, room types, room statuses, services and reservation
 * statuses. The base class works on context.Set<TEntity>() and AutoMapper: lists are read
 * untracked, single rows come from FindAsync by an int key, and each write is saved at once. A
 * missing row makes Update and Delete return quietly and makes Get return default. Subclasses pass
 * model.Id as the key.
 */
using AutoMapper;
using BelmeLix.Application.ViewModels;
using BelmeLix.Application.ViewModels.Amenity;
using BelmeLix.Application.ViewModels.Currency;
using BelmeLix.Application.ViewModels.Room;
using BelmeLix.Domain.Entities;
using BelmeLix.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Application.Services;

/// <summary>List, create, update and delete of one lookup table, mapped to and from its view model.</summary>
public abstract class LookupService<TEntity, TModel>(BelmeLixDbContext context, IMapper mapper)
    where TEntity : class
{
    /// <summary>
    /// AsNoTracking keeps the listed rows unattached; an edit goes through Update, which loads the
    /// row again by key.
    /// </summary>
    protected async Task<List<TModel>> GetAll() =>
        mapper.Map<List<TModel>>(await context.Set<TEntity>().AsNoTracking().ToListAsync());

    protected async Task<TModel?> Get(int id)
    {
        // FindAsync returns an already tracked instance without a query, and otherwise queries by
        // primary key, which must be a single int column.
        var entity = await context.Set<TEntity>().FindAsync(id);
        // For the reference-type view models used here, default is null.
        return entity == null ? default : mapper.Map<TModel>(entity);
    }

    /// <summary>Saves a new row and copies its generated Id back into the model.</summary>
    protected async Task Create(TModel model)
    {
        var entity = mapper.Map<TEntity>(model);
        context.Set<TEntity>().Add(entity);
        await context.SaveChangesAsync();
        // Mapping back copies the generated key and any other database-set values into the
        // caller's model; for example, a new currency saved as row 5 leaves the model with Id 5.
        mapper.Map(entity, model);
    }

    protected async Task Update(TModel model, int id)
    {
        var entity = await context.Set<TEntity>().FindAsync(id);
        if (entity == null)
            return;
        // The map writes the model's fields onto the tracked row, and SaveChanges sends only the
        // properties that actually changed.
        mapper.Map(model, entity);
        await context.SaveChangesAsync();
    }

    protected async Task Delete(int id)
    {
        var entity = await context.Set<TEntity>().FindAsync(id);
        if (entity == null)
            return;
        context.Set<TEntity>().Remove(entity);
        await context.SaveChangesAsync();
    }
}

public class AmenityService(BelmeLixDbContext context, IMapper mapper) : LookupService<Amenity, AmenityViewModel>(context, mapper)
{
    public Task<List<AmenityViewModel>> GetAmenitiesAsync() => GetAll();
    public Task CreateAmenityAsync(AmenityViewModel model) => Create(model);
    public Task UpdateAmenityAsync(AmenityViewModel model) => Update(model, model.Id);
    public Task DeleteAmenityAsync(int id) => Delete(id);
}

public class CurrencyService(BelmeLixDbContext context, IMapper mapper) : LookupService<Currency, CurrencyViewModel>(context, mapper), BelmeLix.Application.Interfaces.ICurrencyService
{
    /// <summary>
    /// Explicit implementation, because the protected GetAll cannot satisfy the interface member
    /// directly.
    /// </summary>
    Task<List<CurrencyViewModel>> BelmeLix.Application.Interfaces.ICurrencyService.GetAll() => GetAll();
    public Task<List<CurrencyViewModel>> GetCurrenciesAsync() => GetAll();
    public Task CreateCurrencyAsync(CurrencyViewModel model) => Create(model);
    public Task UpdateCurrencyAsync(CurrencyViewModel model) => Update(model, model.Id);
    public Task DeleteCurrencyAsync(int id) => Delete(id);
}

public class RoomTypeService(BelmeLixDbContext context, IMapper mapper) : LookupService<RoomType, RoomTypeViewModel>(context, mapper)
{
    public Task<List<RoomTypeViewModel>> GetRoomTypesAsync() => GetAll();
    public Task CreateRoomTypeAsync(RoomTypeViewModel model) => Create(model);
    public Task UpdateRoomTypeAsync(RoomTypeViewModel model) => Update(model, model.Id);
    public Task DeleteRoomTypeAsync(int id) => Delete(id);
}

public class RoomStatusService(BelmeLixDbContext context, IMapper mapper) : LookupService<RoomStatus, RoomStatusViewModel>(context, mapper)
{
    public Task<List<RoomStatusViewModel>> GetRoomStatusesAsync() => GetAll();
    public Task CreateRoomStatusAsync(RoomStatusViewModel model) => Create(model);
    public Task UpdateRoomStatusAsync(RoomStatusViewModel model) => Update(model, model.Id);
    public Task DeleteRoomStatusAsync(int id) => Delete(id);
}

public class ServiceService(BelmeLixDbContext context, IMapper mapper) : LookupService<Service, ServiceViewModel>(context, mapper)
{
    public Task<List<ServiceViewModel>> GetAllAsync() => GetAll();
    public Task CreateAsync(ServiceViewModel model) => Create(model);
    public Task UpdateAsync(ServiceViewModel model) => Update(model, model.Id);
    public Task DeleteAsync(int id) => Delete(id);
}

public class ReservationStatusService(BelmeLixDbContext context, IMapper mapper) : LookupService<ReservationStatus, ReservationStatusViewModel>(context, mapper)
{
    public Task<List<ReservationStatusViewModel>> GetReservationStatusesAsync() => GetAll();
    /// <summary>
    /// Returns null for an unknown id despite the non-nullable return type.
    /// </summary>
    public async Task<ReservationStatusViewModel> GetReservationStatusByIdAsync(int id) => (await Get(id))!;
    public Task CreateReservationStatusAsync(ReservationStatusViewModel model) => Create(model);
    public Task UpdateReservationStatusAsync(ReservationStatusViewModel model) => Update(model, model.Id);
    public Task DeleteReservationStatusAsync(int id) => Delete(id);
}
