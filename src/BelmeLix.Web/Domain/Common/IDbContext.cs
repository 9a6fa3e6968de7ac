using BelmeLix.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace BelmeLix.Domain.Common.Interfaces;

/// <summary>The unit of work that the repositories write through.</summary>
public interface IDbContext
{
    DbSet<Invoice> Invoices { get; }
    DbSet<Payment> Payments { get; }
    DbSet<TEntity> Set<TEntity>() where TEntity : class;
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
