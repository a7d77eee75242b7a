/*
 * Provides read, count and bulk-update queries over every stored record of one entity type, adding
 * no tenant condition of their own. Each query starts from the context's set for TEntity, tags the
 * SQL with a label naming the type and the operation, drops soft-deleted rows, then applies the
 * caller's predicate. Reads run without change tracking, so returned entities are detached
 * snapshots. The only write path, UpdateAllAsync, loads tracked entities, lets the caller mutate
 * them and persists through the shared context.
 */
#region

using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Extensions;

#endregion

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

/// <inheritdoc />
public partial class EntityRepository<TEntity> : IEntityRepository<TEntity> where TEntity : Entity, IEntity
{
    #region IEntityRepository Members

    /// <inheritdoc />
    public Task<TEntity[]> GetAllAsync(
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Includes are resolved on the raw set first, so the soft-delete filter and predicate
        // apply to the root entity and not to the included navigations.
        return IQueryableIncludeResolver.ResolveIncludes(
                Context.Set<TEntity>().TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Predicate --"),
                includes)
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<TEntity[]> GetAllAsync(
        Expression<Func<TEntity, bool>> predicate,
        int skip,
        int limit,
        string orderBy,
        string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Filtering happens before ordering and paging, so skip and limit count only live,
        // matching rows. For example, skip 20 with limit 10 returns rows 21 to 30 of the ordered
        // result.
        return IQueryableIncludeResolver.ResolveIncludes(
                Context.Set<TEntity>()
                    .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Predicate & Pagination --"),
                includes)
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<TResult[]> GetAllAsync<TResult>(
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The projection runs last, after the no-tracking switch, so the database returns only the
        // selected shape while includes still shape the source query.
        return IQueryableIncludeResolver.ResolveIncludes(
                Context.Set<TEntity>()
                    .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Predicate & Selector --"),
                includes)
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<TResult[]> GetAllAsync<TResult>(
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip,
        int limit,
        string orderBy,
        string orderDirection,
        CancellationToken cancellationToken = default)
    {
        // Unlike the other overloads, this one takes no includes and builds directly on the set;
        // the projection decides which related data is read.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Predicate, Selector & Pagination --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<int> CountAllAsync(CancellationToken cancellationToken = default)
    {
        // Only the soft-delete flag limits this count; a type with no live rows gives 0.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count All (Cross-Tenant) --")
            .Where(p => !p.IsDeleted)
            .AsNoTracking()
            .CountAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<int> CountAllAsync(Expression<Func<TEntity, bool>> predicate,
                                   CancellationToken                cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count All (Cross-Tenant) with Predicate --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .CountAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<bool> AnyAllAsync(CancellationToken cancellationToken = default)
    {
        // Gives false when every stored row is soft-deleted, even if rows still exist in the
        // table.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Any All (Cross-Tenant) --")
            .Where(p => !p.IsDeleted)
            .AsNoTracking()
            .AnyAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<bool> AnyAllAsync(Expression<Func<TEntity, bool>> predicate,
                                  CancellationToken                cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Any All (Cross-Tenant) with Predicate --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .AnyAsync(cancellationToken);
    }

    /// <inheritdoc />
    public Task<TEntity?> GetFirstOrDefaultAllAsync(Expression<Func<TEntity, bool>> predicate,
                                                    CancellationToken                cancellationToken = default,
                                                    params Expression<Func<TEntity, object>>[] includes)
    {
        // Without an explicit ordering, which matching row comes back is up to the database when
        // several match; null is returned when none match.
        return IQueryableIncludeResolver.ResolveIncludes(
                Context.Set<TEntity>()
                    .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault All (Cross-Tenant) with Predicate --"),
                includes)
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <inheritdoc />
    public async Task<(string TenantCode, int Count)[]> GetCountByTenantAsync(
        CancellationToken cancellationToken = default)
    {
        // Counts live records per tenant. A tenant whose records are all soft-deleted does not
        // appear, so an empty array means no live records of this type exist. The pairs are read
        // as an anonymous type: the provider cannot read a tuple the database returns as a record.
        var counts = await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count By Tenant --")
            .AsNoTracking()
            .Where(p => !p.IsDeleted)
            .GroupBy(p => p.TenantCode)
            .Select(g => new { g.Key, Count = g.Count() })
            .ToArrayAsync(cancellationToken);
        // The conversion to named tuples happens in memory, after the database query has finished.
        return counts.Select(g => (g.Key, g.Count)).ToArray();
    }

    /// <inheritdoc />
    public async Task<(string TenantCode, int Count)[]> GetCountByTenantAsync(
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
    {
        // The predicate is applied before grouping, so a tenant with live rows but none that match
        // is left out of the result, not reported with a count of 0.
        var counts = await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count By Tenant with Predicate --")
            .AsNoTracking()
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .GroupBy(p => p.TenantCode)
            .Select(g => new { g.Key, Count = g.Count() })
            .ToArrayAsync(cancellationToken);
        return counts.Select(g => (g.Key, g.Count)).ToArray();
    }

    /// <inheritdoc />
    public Task<string[]> GetDistinctTenantCodesAsync(CancellationToken cancellationToken = default)
    {
        // Distinct runs in the database on the projected codes, so each tenant code appears once
        // whatever its row count.
        return Context.Set<TEntity>()
                      .TagWith($"-- {typeof(TEntity).Name}: Distinct TenantCodes --")
                      .Where(p => !p.IsDeleted)
                      .Select(p => p.TenantCode)
                      .Distinct()
                      .AsNoTracking()
                      .ToArrayAsync(cancellationToken);
    }

    /// <inheritdoc />
    public async Task<int> UpdateAllAsync(Expression<Func<TEntity, bool>> predicate,
                                          Action<TEntity>                  updateAction,
                                          CancellationToken                cancellationToken = default)
    {
        // This query has no AsNoTracking: the loaded entities must be tracked so that changes made
        // by updateAction are detected and written by SaveChangesAsync.
        var entities = await Context.Set<TEntity>()
                                    .TagWith($"-- {typeof(TEntity).Name}: UpdateAllAsync (Cross-Tenant) --")
                                    .Where(p => !p.IsDeleted)
                                    .Where(predicate)
                                    .ToArrayAsync(cancellationToken);
        // Returns early without touching the database when nothing matches.
        if (entities.Length == 0)
        {
            return 0;
        }

        foreach (var entity in entities)
        {
            // The action runs in memory on each loaded entity in turn; nothing is written until
            // every entity has been updated.
            updateAction(entity);
        }

        // SaveChangesAsync persists every pending change in the shared context, not only these
        // entities. Its result counts all state entries written, so it can differ from the number
        // of matched rows, for example 0 when updateAction changed nothing.
        return await Context.SaveChangesAsync(cancellationToken);
    }

    #endregion
}
