using BelmeLix.Domain.Common.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Infrastructure.Repositories;

/// <summary>
/// The half that each entity repository shares: the context, the entity's table, the save, and
/// GetInstance, which hands back this repository, the context, or another registered service.
/// </summary>
public abstract class Repository<TEntity> where TEntity : class
{
    protected readonly IDbContext _context;
    private readonly IServiceProvider _services;

    protected Repository(IDbContext context, IServiceProvider services)
    {
        _context = context;
        _services = services;
    }

    public DbSet<TEntity> DbSet() => _context.Set<TEntity>();

    public Task<int> SaveChangesAsync() => _context.SaveChangesAsync();

    protected T GetInstance<T>() where T : class =>
        this as T ?? _context as T ?? _services.GetRequiredService<T>();
}
