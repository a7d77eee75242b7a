using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

public partial class EntityRepository<TEntity> : IEntityRepository<TEntity>
    where TEntity : Entity, IEntity
{
    public async Task<DomainModels.CallRecord> GetCallRecordWithCallee(string tenantCode, string callRecordId, CancellationToken cancellationToken = default)
    {
        // Callee is loaded in a second call only when an active row matched in this tenant; if
        // nothing matched, the method returns null and makes no second call.
        var entity = await Context.Set<DomainModels.CallRecord>()
                                .AsSplitQuery()
                                 .TagWith($"-- {typeof(TEntity).Name}: Get by Id with Include --")
                                 .AsNoTracking()
                                 .FirstOrDefaultAsync(t => t.TenantCode == tenantCode && t.Id == callRecordId && t.IsDeleted == false, cancellationToken)
                                 .ConfigureAwait(false);

        if (entity != null)
            entity.Callee = await entity.GetCaleeEntityAsync(Context).ConfigureAwait(false);

        return entity;
    }
    public async Task<TEntity[]> GetByIdsBatchedAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        if (ids == null || ids.Length == 0)
            return [];

        // At or below MaxIdBatchSize the ids go out in a single query. Above it, the query runs
        // once per batch, one after another, and the results are appended in batch order.
        if (ids.Length <= MaxIdBatchSize)
            return await GetAsync(tenantCode, ids, cancellationToken, includes).ConfigureAwait(false);

        // Process in batches for very large sets
        var results = new List<TEntity>();
        // The integer division groups consecutive ids. For example, with a batch size of 500,
        // 1,200 ids give batches of 500, 500 and 200.
        var batches = ids
            .Select((id, index) => new { id, index })
            .GroupBy(x => x.index / MaxIdBatchSize)
            .Select(g => g.Select(x => x.id).ToArray());

        foreach (var batch in batches)
        {
            var batchResults = await GetAsync(tenantCode, batch, cancellationToken, includes).ConfigureAwait(false);
            results.AddRange(batchResults);
        }

        return results.ToArray();
    }

    public async Task<string[]> GetExistingIdsAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default)
    {
        if (ids == null || ids.Length == 0)
            return [];

        // Ids that are missing, soft-deleted or owned by another tenant are left out of the
        // result, so its length can be smaller than the input's.
        return await Context.Set<TEntity>()
                            .TagWith($"-- {typeof(TEntity).Name}: Get Existing Ids --")
                            .AsNoTracking()
                            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false && ids.Contains(p.Id))
                            .Select(p => p.Id)
                            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// The total is counted after the tenant, delete and caller filters but before ordering and
    /// paging, so TotalCount covers the whole filtered set rather than only the current page.
    /// </summary>
    public async Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        int skip,
        int limit,
        string orderBy,
        string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Resolve includes
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Paged with Predicate --")
            .ResolveIncludes(includes);

        // Apply tenant and delete filters
        queryable = queryable.Where(e => e.TenantCode == tenantCode && e.IsDeleted == false);

        // Apply custom predicate
        queryable = queryable.Where(predicate);

        // Get total count
        var totalCount = await queryable.CountAsync(cancellationToken);

        // Apply ordering: prefer custom orderBy, fall back to CreatedDate descending
        if (!string.IsNullOrEmpty(orderBy))
        {
            queryable = queryable.OrderBy(orderBy, orderDirection);
        }
        else
        {
            // Id breaks ties on CreatedDate so the order is stable across calls and rows do not
            // repeat or vanish between pages. For example, skip 20 with limit 10 returns rows 21
            // to 30 of that order.
            queryable = queryable
                .OrderByDescending(e => e.CreatedDate)
                .ThenBy(e => e.Id);
        }

        // Apply pagination and fetch
        var items = await queryable
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);

        return (items, totalCount);
    }

    /// Paged query with server-side projection. Use this when the caller only needs
    /// a subset of columns — the EF translator emits SELECT only those columns instead
    /// of materializing full entities and returning them for in-memory projection.
    /// Include(...) calls are omitted because projection handles the shape directly;
    /// load nav properties explicitly via the selector if needed.
    public async Task<(TResult[] Items, int TotalCount)> GetPagedAsync<TResult>(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip,
        int limit,
        string orderBy,
        string orderDirection,
        CancellationToken cancellationToken = default)
    {
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Paged (Projected) --")
            .Where(e => e.TenantCode == tenantCode && e.IsDeleted == false)
            .Where(predicate);

        // This count uses the same filters as the items query, so it matches what paging walks
        // through.
        var totalCount = await queryable.CountAsync(cancellationToken);

        if (!string.IsNullOrEmpty(orderBy))
        {
            queryable = queryable.OrderBy(orderBy, orderDirection);
        }
        else
        {
            queryable = queryable
                .OrderByDescending(e => e.CreatedDate)
                .ThenBy(e => e.Id);
        }

        // Paging runs before the projection, so skip and limit count entities in the chosen order.
        var items = await queryable
            .Skip(skip)
            .Take(limit)
            .Select(selector)
            .ToArrayAsync(cancellationToken);

        return (items, totalCount);
    }

    /// Upsert (insert or update) entity
    public async Task<TEntity> UpsertAsync(
        string tenantCode,
        TEntity entity,
        CancellationToken cancellationToken = default)
    {
        // Check if entity exists
        var exists = await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Check Exists for Upsert --")
            .AsNoTracking()
            .AnyAsync(
                p => p.TenantCode == tenantCode && p.Id == entity.Id && p.IsDeleted == false,
                cancellationToken);

        // Existence is checked among active rows only. When a match is found, the row is loaded
        // again with tracking so the copied values are saved through the change tracker.
        if (exists)
        {
            // Update existing entity
            var existingEntity = await Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get for Update --")
                .FirstOrDefaultAsync(
                    p => p.TenantCode == tenantCode && p.Id == entity.Id && p.IsDeleted == false,
                    cancellationToken)
                ?? throw new Exception("Entity should exists but not found");

            // Copy properties from entity to existingEntity
            var properties = typeof(TEntity).GetProperties();
            // Every writable property except Id is overwritten from the incoming entity, including
            // TenantCode, IsDeleted and CreatedDate. The caller must therefore pass the full
            // intended state, because any default left on the argument replaces the stored value.
            foreach (var prop in properties)
                if (prop.CanWrite && prop.Name != nameof(Entity.Id))
                    prop.SetValue(existingEntity, prop.GetValue(entity));

            Context.Set<TEntity>().Update(existingEntity);
            await Context.SaveChangesAsync(cancellationToken);
            // The tracked instance loaded from the store is returned, not the argument that was
            // passed in.
            return existingEntity;
        }
        else
        {
            // Insert new entity
            Context.Set<TEntity>().Add(entity);
            // The entity is inserted exactly as given; the tenantCode parameter is used only for
            // the lookup and is not assigned to the new row.
            await Context.SaveChangesAsync(cancellationToken);
            return entity;
        }
    }

    /// Soft delete entities by predicate
    public async Task<int> SoftDeleteWhereAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
    {
        // Matching rows are loaded with tracking so the flag changes below are picked up by the
        // single SaveChangesAsync call.
        var entities = await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get for Soft Delete --")
            .Where(e => e.TenantCode == tenantCode && e.IsDeleted == false)
            .Where(predicate)
            .ToListAsync(cancellationToken);

        // All rows share one save. When nothing matches, the loop is skipped and the method
        // returns 0.
        foreach (var entity in entities)
        {
            entity.IsDeleted = true;
            entity.ModifiedDate = System.DateTime.UtcNow;
        }

        await Context.SaveChangesAsync(cancellationToken);
        return entities.Count;
    }

    /// Get entities modified after a specific UTC timestamp
    public async Task<TEntity[]> GetModifiedAfterAsync(
        string tenantCode,
        DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The comparison is strict, so a row whose ModifiedDate equals the given timestamp is
        // excluded. Results come back in ascending order, so the last item's ModifiedDate can
        // serve as the next starting point.
        return await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Modified After --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode
                && p.IsDeleted == false
                && p.ModifiedDate > modifiedAfterUtc)
            .OrderBy(p => p.ModifiedDate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// Get entities created between two UTC timestamps
    public async Task<TEntity[]> GetCreatedBetweenAsync(
        string tenantCode,
        DateTime startUtc,
        DateTime endUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The range includes the start and excludes the end. Back-to-back windows, such as one
        // day's midnight to the next midnight, therefore never count the same row twice.
        return await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Created Between --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode
                && p.IsDeleted == false
                && p.CreatedDate >= startUtc
                && p.CreatedDate < endUtc)
            .OrderBy(p => p.CreatedDate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// Check if an entity exists by ID
    public Task<bool> ExistsAsync(
        string tenantCode,
        string id,
        CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Exists Check --")
            .AnyAsync(
                e => e.TenantCode == tenantCode && e.Id == id && e.IsDeleted == false,
                cancellationToken);
    }

    /// Get the most recently created entity
    public async Task<TEntity?> GetLatestAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>>? predicate = null,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Latest --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false);

        if (predicate != null)
            queryable = queryable.Where(predicate);

        // Returns null when no active row matches. When several rows share the newest CreatedDate,
        // which one is returned is not fixed.
        return await queryable
            .OrderByDescending(p => p.CreatedDate)
            .AsNoTracking()
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// Admin: Get all active entities across ALL tenants
    /// Used for cross-tenant admin reporting, scheduled jobs, and cleanup tasks
    /// WARNING: Use with caution - this bypasses tenant isolation
    public async Task<TEntity[]> GetAllAsync(
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Only the soft-delete filter applies here; rows from every tenant are returned.
        return await Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// Admin: Get all active entities across ALL tenants with pagination
    /// Used for cross-tenant admin reporting with pagination support
    /// WARNING: Use with caution - this bypasses tenant isolation
    public async Task<TEntity[]> GetAllAsync(
        int skip,
        int limit,
        string orderBy,
        string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Pagination --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .OrderBy(orderBy, orderDirection);

        // Id is added after the caller's ordering so rows that tie on that key keep a fixed order
        // across pages.
        return await queryable
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }
}
