/*
 * Implements a generic Entity Framework Core repository for entity types derived from EntityV2,
 * covering reads, inserts, updates, upserts, soft deletes, raw SQL and transactions over one
 * shared CyvitixDbContext. Every query helper drops rows with IsDeleted set, most also filter by
 * TenantCode, and reads run without change tracking, tagged with a SQL comment that names the
 * entity type. Writes call SaveChangesAsync at once; on failure most of them detach the affected
 * entities through DetachAfterFailedSave, log, and return null, false or 0 instead of throwing.
 * Paged reads sort through the OrderBy string extension and then by Id, and SanitizeOrderBy turns
 * raw sort input into a known property name and an ASC/DESC direction.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

/// <summary>
/// The TEntity constraint is what lets every query use Id, TenantCode, IsDeleted, DeletedDateTime,
/// CreatedDate and ModifiedDate without casts.
/// </summary>
public class EntityV2Repository<TEntity>
    : IEntityV2Repository<TEntity>
    where TEntity : EntityV2, IEntityV2
{
    /// <summary>
    /// Used only in the failure paths of the write methods; read methods never log.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// The context is held for the life of the repository, so all methods share one change tracker
    /// and an entity left tracked by one call is still tracked in the next.
    /// </summary>
    public EntityV2Repository(
        CyvitixDbContext context,
        ILogger<EntityV2Repository<TEntity>> logger)
    {
        // Set the context
        Context = context;
        _logger = logger;
    }

    /// <summary>
    /// The setter is private, so the context cannot be swapped after construction; derived classes
    /// and GetContext see the same instance.
    /// </summary>
    protected CyvitixDbContext Context { get; private set; }

    // --- PRIVATE BASE QUERY ---
    private IQueryable<TEntity> BaseQuery(string tenantCode)
    {
        // Reads through this helper return detached instances, so editing a result changes nothing
        // until it is passed to an update method.
        return Context.Set<TEntity>().AsNoTracking()
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);
    }

    /// <summary>
    /// Builds a single log string from an exception and its whole InnerException chain, e.g. outer
    /// message A over a Postgres error B gives "A | Inner: B [SqlState=...] [Constraint=...]
    /// [Detail=...]"; a null exception gives an empty string.
    /// </summary>
    private static string GetDetailedDbError(Exception? ex)
    {
        if (ex is null)
        {
            return string.Empty;
        }

        var sb = new System.Text.StringBuilder();
        var current = ex;
        while (current is not null)
        {
            if (sb.Length > 0)
            {
                sb.Append(" | Inner: ");
            }

            sb.Append(current.Message);

            var type = current.GetType();
            // The Postgres exception is matched by full type name and read through reflection, so
            // this method compiles without a direct type reference to it; any other exception type
            // contributes only its Message.
            if (type.FullName == "Npgsql.PostgresException")
            {
                try
                {
                    // A property that is absent, null or empty is left out of the text instead of
                    // being written as an empty bracket.
                    var sqlState = type.GetProperty("SqlState")?.GetValue(current) as string;
                    var constraint = type.GetProperty("ConstraintName")?.GetValue(current) as string;
                    var detail = type.GetProperty("Detail")?.GetValue(current) as string;

                    if (!string.IsNullOrEmpty(sqlState))
                    {
                        sb.Append(" [SqlState=").Append(sqlState).Append(']');
                    }

                    if (!string.IsNullOrEmpty(constraint))
                    {
                        sb.Append(" [Constraint=").Append(constraint).Append(']');
                    }

                    if (!string.IsNullOrEmpty(detail))
                    {
                        sb.Append(" [Detail=").Append(detail).Append(']');
                    }
                }
                catch
                {
                    // Ignore reflection exceptions
                }
            }

            // The loop ends at the first exception with no InnerException, so every level appears
            // exactly once, in order from outermost to innermost.
            current = current.InnerException;
        }

        return sb.ToString();
    }

    /// <summary>
    /// After a failed SaveChanges the entities stay tracked as Added or Modified, so the next
    /// SaveChanges on this shared context would send them again; this removes them from the
    /// tracker.
    /// </summary>
    private void DetachAfterFailedSave(IEnumerable<TEntity> entities)
    {
        var seenEntities = new HashSet<TEntity>();
        foreach (var entity in entities)
        {
            if (entity is not null)
            {
                seenEntities.Add(entity);
            }
        }

        if (seenEntities.Count == 0)
        {
            return;
        }

        // The entries are copied into a list first because setting State to Detached changes the
        // tracker while it is being walked.
        var tracked = Context.ChangeTracker.Entries<TEntity>().ToList();
        foreach (var entry in tracked)
        {
            if (seenEntities.Contains(entry.Entity))
            {
                // Only entries whose entity is in the passed set are detached; other pending
                // changes in the context are kept. Null items are skipped, so an empty or all-null
                // input returns early and touches nothing.
                entry.State = EntityState.Detached;
            }
        }
    }

    // --------------------------------
    // 1) Add
    // --------------------------------

    public async Task<TEntity?> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default)
    {
        // A TenantCode already set on the entity is kept; tenantCode fills it only when it is null
        // or empty.
        if (string.IsNullOrEmpty(entity.TenantCode))
        {
            entity.TenantCode = tenantCode;
        }

        try
        {
            var entry = Context.Add(entity);
            var saveAffected = await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // A save that writes no rows returns null, the same value the catch blocks return, so
            // null alone does not tell the caller which case happened.
            return saveAffected > 0 ? entry.Entity : default;
        }
        catch (DbUpdateException e)
        {
            // The two catch blocks differ only in the log text; a cancelled save lands in the
            // general one as well, so cancellation yields null rather than an exception.
            DetachAfterFailedSave(new[] { entity });
            var dbDetails = GetDetailedDbError(e);
            _logger.LogError(e,
                "Failed to add entity of type '{EntityType}' and tenant code '{TenantCode}'. Database error: {DbError}",
                typeof(TEntity).Name,
                tenantCode,
                dbDetails);

            return default;
        }
        catch (Exception ex)
        {
            DetachAfterFailedSave(new[] { entity });
            var dbDetails = GetDetailedDbError(ex);
            _logger.LogError(ex,
                "Failed to add entity of type '{EntityType}' and tenant code '{TenantCode}'. Error: {Error}",
                typeof(TEntity).Name,
                tenantCode,
                dbDetails);

            return default;
        }
    }

    // --------------------------------
    // 2) AddRange
    // --------------------------------

    public async Task<int> AddRangeAsync(
        string tenantCode,
        TEntity[] entities,
        Action<TEntity>? configure = null,
        CancellationToken cancellationToken = default)
    {
        // configure runs on every entity before any is added, so it can set TenantCode or other
        // fields; tenantCode itself is used here only in the log messages.
        if (configure is not null)
        {
            foreach (var entity in entities)
            {
                configure(entity);
            }
        }

        try
        {
            Context.AddRange(entities);
            // The count is what SaveChangesAsync reports, which includes any related entities
            // written along with the array; on failure the result is 0.
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (DbUpdateException e)
        {
            // All passed entities are detached, including ones that may already have been valid,
            // because the whole batch failed in one SaveChanges.
            DetachAfterFailedSave(entities);
            var dbDetails = GetDetailedDbError(e);
            _logger.LogError(e,
                "Failed to add range of type '{EntityType}' and tenant code '{TenantCode}'. Database error: {DbError}",
                typeof(TEntity).Name,
                tenantCode,
                dbDetails);

            return 0;
        }
        catch (Exception ex)
        {
            DetachAfterFailedSave(entities);
            var dbDetails = GetDetailedDbError(ex);
            _logger.LogError(ex,
                "Failed to add range of type '{EntityType}' and tenant code '{TenantCode}'. Error: {Error}",
                typeof(TEntity).Name,
                tenantCode,
                dbDetails);

            return 0;
        }
    }

    // --------------------------------
    // 3) Get / GetAsync
    // --------------------------------

    public Task<TEntity?> GetAsync(Guid id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // This overload does not filter by TenantCode, only by Id and IsDeleted; it is the only
        // one that asks for split queries, so each included collection is loaded by its own SQL
        // statement.
        return Context
            .Set<TEntity>()
            .AsSplitQuery()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Id with Include --")
            .ResolveIncludes(includes)
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.Id == id && !t.IsDeleted, cancellationToken);
    }

    /// <summary>
    /// Like the Id-only overload but also requires the tenant to match, so an Id from another
    /// tenant yields null.
    /// </summary>
    public Task<TEntity?> GetAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .ResolveIncludes(includes)
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Id with Include --")
            .AsNoTracking()
            .FirstOrDefaultAsync(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted, cancellationToken);
    }

    public Task<TEntity[]> GetAsync(string tenantCode, Guid[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // With an empty ids array the Contains filter matches nothing and an empty array is
        // returned; a duplicated Id still yields its row once.
        return BaseQuery(tenantCode)
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Ids with Include --")
            .ResolveIncludes(includes)
            .Where(e => ids.Contains(e.Id))
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Not tenant-scoped: the ids alone select the rows.
    /// </summary>
    public Task<TEntity[]> GetAsync(Guid[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Documented as cross-tenant: a row is returned for any listed Id that is not
        // soft-deleted.
        return Context.Set<TEntity>().AsNoTracking()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Ids with Include --")
            .ResolveIncludes(includes)
            .Where(e => ids.Contains(e.Id) && !e.IsDeleted)
            .ToArrayAsync(cancellationToken);
    }

    // --------------------------------
    // 4) Get* by Predicate
    // --------------------------------

    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // The tenant and deleted filters are applied before predicate, so the caller's predicate
        // cannot bring back soft-deleted rows or rows from other tenants.
        return Context.Set<TEntity>().AsNoTracking()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    public Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        var query = Context.Set<TEntity>().AsNoTracking()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Include --");

        query = query.ResolveIncludes(includes);

        query = query.Where(p => !p.IsDeleted);

        // A null predicate is allowed here and returns every non-deleted row of every tenant.
        if (predicate is not null)
        {
            query = query.Where(predicate);
        }

        return query.ToArrayAsync(cancellationToken);
    }

    // --------------------------------
    // 5) Get* with skip / limit, etc.
    // --------------------------------

    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        int skip, int limit, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Filters are applied before sorting, so skip and limit count only rows of this tenant
        // that match predicate.
        var baseQuery = Context.Set<TEntity>()
            .TagWith(
                $"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Skip, Limit, OrderBy, OrderDirection & Include --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection);

        // ThenBy(Id) breaks ties in the requested order so rows keep a fixed position between
        // pages; e.g. skip 20, limit 10 returns the 21st to 30th rows of that order.
        return baseQuery
            .ThenBy(e => e.Id)
            .Skip(skip)
            .AsNoTracking()
            .Take(limit)
            .ResolveIncludes(includes)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    public Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate,
        int skip, int limit, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Same paging pipeline as the tenant overload but across all tenants, still excluding
        // soft-deleted rows.
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate, Skip, Limit, OrderBy, OrderDirection & Include --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection);

        return baseQuery
            .ThenBy(e => e.Id)
            .Skip(skip)
            .AsNoTracking()
            .Take(limit)
            .ResolveIncludes(includes)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    // --------------------------------
    // 6) Get by Selector
    // --------------------------------

    public Task<TResult[]> GetAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default)
    {
        // The selector runs after the filters, so it only shapes rows that already passed the
        // tenant, deleted and predicate checks.
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Selector --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector);

        return baseQuery.ToArrayAsync(cancellationToken);
    }

    public Task<TResult[]> GetAsync<TResult>(
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default)
    {
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Selector --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector);

        return baseQuery.ToArrayAsync(cancellationToken);
    }

    public Task<TResult[]> GetAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default)
    {
        // Sorting, tie-break and paging happen before the projection, so orderBy must name a
        // column of TEntity, not of TResult.
        var baseQuery = Context.Set<TEntity>()
            .TagWith(
                $"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Selector, Skip, Limit, OrderBy & OrderDirection --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .Select(selector);

        return baseQuery.ToArrayAsync(cancellationToken);
    }

    public Task<TResult[]> GetAsync<TResult>(
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default)
    {
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate, Selector, Skip, Limit, OrderBy & OrderDirection --")
            .Where(p => !p.IsDeleted)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .Select(selector);

        return baseQuery.ToArrayAsync(cancellationToken);
    }

    // --------------------------------
    // 7) FirstOrDefault
    // --------------------------------

    public Task<TEntity?> GetFirstOrDefaultAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The predicate is applied inside FirstOrDefaultAsync on top of the tenant and deleted
        // filter; with no ordering, which of several matches comes back is up to the database.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .AsNoTracking()
            .FirstOrDefaultAsync(predicate, cancellationToken);
    }

    public Task<TEntity?> GetFirstOrDefaultAsync(
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => !p.IsDeleted)
            .AsNoTracking()
            .FirstOrDefaultAsync(predicate, cancellationToken);
    }

    // --------------------------------
    // 8) Additional Helper Methods
    // --------------------------------

    public Task<TEntity?> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Returns an arbitrary non-deleted row of the tenant, since no order is given; null if the
        // tenant has none.
        return Context.Set<TEntity>()
            .AsNoTracking()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .AsNoTracking()
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Not tenant-scoped and takes no includes; only Id and IsDeleted decide the result.
    /// </summary>
    public Task<TEntity?> GetFirstOrDefaultByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Id --")
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.Id == id && !t.IsDeleted, cancellationToken);
    }

    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        // A null or empty tenantCode throws ArgumentNullException in both cases, before any query
        // runs.
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
        }

        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);


        return baseQuery
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode,
        int skip, int limit, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
        }

        // Sorted by the OrderBy extension with Id as tie-break, then skip and limit are applied to
        // this tenant's non-deleted rows.
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Skip, Limit, OrderBy & OrderDirection --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .OrderBy(orderBy, orderDirection);

        return baseQuery
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }


    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
        }

        // Includes are resolved before the filters; the filters still decide which root rows come
        // back.
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

        return baseQuery
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Unlike the other GetAllForTenantCodeAsync overloads this one has no guard on tenantCode and
    /// runs the query as given.
    /// </summary>
    public Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default)
    {
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Selector --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .AsNoTracking()
            .Select(selector);

        return baseQuery.ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Returns true if the tenant has at least one non-deleted row; no entity is loaded.
    /// </summary>
    public Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .AsNoTracking()
            .AnyAsync(cancellationToken);
    }

    public Task<bool> AnyAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode With Predicate --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .AnyAsync(cancellationToken);
    }

    /// <summary>
    /// Counts only non-deleted rows of the tenant; the predicate overload below narrows that same
    /// set further.
    /// </summary>
    public Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .AsNoTracking()
            .CountAsync(cancellationToken);
    }

    public Task<int> CountAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode With Predicate --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .AsNoTracking()
            .CountAsync(cancellationToken);
    }

    /// <summary>
    /// Soft-deletes the passed instance: the row stays in the table with IsDeleted set and
    /// DeletedDateTime stamped in UTC.
    /// </summary>
    public async Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        if (entity is null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        // The flags are set on the caller's instance before saving, so after a failed save the
        // object still shows IsDeleted true although the row was not changed.
        entity.IsDeleted = true;
        entity.DeletedDateTime = DateTime.UtcNow;

        try
        {
            // Update marks every property of the entity as modified, so the whole row is written,
            // not just the two delete fields.
            Context.Update(entity);
            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // Returns true even when no row was affected; only a DbUpdateException yields false,
            // and any other exception propagates to the caller.
            return true;
        }
        catch (DbUpdateException e)
        {
            DetachAfterFailedSave(new[] { entity });
            _logger.LogInformation(e, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'",
                entity.Id,
                entity.TenantCode);
            return false;
        }
    }

    public async Task<bool> RemoveAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
        }

        // The row is loaded untracked, which lets Context.Update attach it below without colliding
        // with a tracked copy loaded by this query.
        var entity = await Context.Set<TEntity>().AsNoTracking().FirstOrDefaultAsync(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted)
            .ConfigureAwait(false);

        if (entity is null)
        {
            _logger.LogWarning("Entity not found with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
            return false;
        }

        entity.IsDeleted = true;
        entity.DeletedDateTime = DateTime.UtcNow;

        try
        {
            Context.Update(entity);
            // True only if SaveChanges wrote at least one row; a missing or already deleted row
            // returned false earlier with a warning.
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false) > 0;
        }
        catch (DbUpdateException e)
        {
            DetachAfterFailedSave(new[] { entity });
            _logger.LogError(e, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
            return false;
        }
    }

    public async Task<int> RemoveRangeAsync(string tenantCode, Guid[] ids,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
        }

        // Ids that do not exist, belong to another tenant or are already deleted are dropped here
        // without notice, so the result can be lower than ids.Length.
        var entityList = await Context.Set<TEntity>().AsNoTracking().Where(e =>
            e.TenantCode == tenantCode && ids.Contains(e.Id) && !e.IsDeleted).ToListAsync(cancellationToken).ConfigureAwait(false);

        // One timestamp is taken for the batch so every row deleted in this call has the same
        // DeletedDateTime.
        var deletedTimestamp = DateTime.UtcNow;

        foreach (var entity in entityList)
        {
            entity.IsDeleted = true;
            entity.DeletedDateTime = deletedTimestamp;
        }

        try
        {
            // With no matching rows the list is empty, nothing is written and 0 is returned;
            // otherwise the result is SaveChanges' row count.
            Context.UpdateRange(entityList);
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (DbUpdateException e)
        {
            DetachAfterFailedSave(entityList);
            _logger.LogError(e, "Failed to delete entities with Ids '{entityIds}' and Tenant Code '{tenantCode}'",
                ids, tenantCode);
            return 0;
        }
    }

    public async Task<TEntity?> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        if (entity is null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        try
        {
            // Update attaches the entity if needed and marks all its properties modified, so every
            // column is written from the passed instance.
            var entry = Context.Update(entity);
            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            return entry.Entity;
        }
        catch (Exception ex)
        {
            // Any exception, including cancellation, is caught: the entity is detached and null
            // returned instead of rethrowing.
            DetachAfterFailedSave(new[] { entity });
            _logger.LogError(ex, "Failed to update entity with Id '{entityId}' and Tenant Code '{tenantCode}'",
                entity.Id,
                entity.TenantCode);
            return default;
        }
    }

    public async Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default)
    {
        // An empty array logs a warning and returns 0 without touching the context; a null array
        // throws from Any before the try.
        if (!entities.Any())
        {
            _logger.LogWarning("No entities to update. Entities are required, but found empty.");
            return 0;
        }

        try
        {
            // All entities are saved in one SaveChanges, so the batch either succeeds as a whole
            // or every entity is detached and 0 is returned.
            Context.UpdateRange(entities);
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (DbUpdateException ex)
        {
            DetachAfterFailedSave(entities);
            _logger.LogError(ex, "Database exception occured with updating entities");
        }
        catch (Exception ex)
        {
            DetachAfterFailedSave(entities);
            _logger.LogError(ex, "Exception occured with updating entities");
        }

        return 0;
    }

    public async Task<TEntity?> UpdatePartialAsync(TEntity entity, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object> >[] properties)
    {
        // Start EF transaction, unless one is already open on this context
        using var tx = Context.Database.CurrentTransaction is null ? Context.Database.BeginTransaction() : null;
        // When a transaction was already open, tx is null and committing or rolling back is left
        // to whoever opened it; otherwise disposing tx after a failed commit ends the transaction.
        EntityEntry<TEntity>? entry = null;
        try
        {
            // 1. Get the EntityEntry for the already-tracked entity
            //    (Make sure it's not completely detached.)
            entry = Context.Entry(entity);
            // A detached entity cannot have single properties marked, so it must be attached
            // first.
            if (entry.State == EntityState.Detached)
            {
                // Clearing drops every tracked entity in the shared context, which keeps Attach
                // from failing on another instance with the same key but also discards any other
                // pending changes.
                Context.ChangeTracker.Clear();           // clear EF cache
                entry = Context.Attach(entity);         // attaches & sets to Unchanged
            }

            // 2. Mark the specified properties as modified
            foreach (var prop in properties)
            {
                // Attach leaves the entity Unchanged, so only the properties named here become
                // part of the UPDATE; with no properties nothing is written.
                entry.Property(prop).IsModified = true;
            }

            // 3. Save the changes (only these properties will be updated)
            await Context.SaveChangesAsync()
                         .ConfigureAwait(false);

            // 4. Commit EF transaction if successful
            tx?.Commit();
        }
        catch (Exception ex)
        {
            // The exception is not rethrown. After a rollback the entity is detached so its
            // modified flags do not reach a later SaveChanges, and null is returned.
            _logger.LogError(ex, $"Partial Update failed for entity id: {entity.Id}");
            // Rollback runs only for a transaction this method started; an outer transaction is
            // left to its owner.
            tx?.Rollback();
            DetachAfterFailedSave(new[] { entity });
            return default;
        }

        return entry?.Entity;
    }

    public async Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>>? predicate,
        int skip,
        int limit,
        string? orderBy,
        string? orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The tenant, deleted and optional predicate filters form one query used for both the
        // count and the page.
        var baseQuery = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Paged --")
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

        if (predicate != null)
        {
            baseQuery = baseQuery.Where(predicate);
        }

        // The count covers all rows that match, not just the page; e.g. 45 matches with skip 40
        // and limit 20 give 5 items and a TotalCount of 45.
        var totalCount = await baseQuery.CountAsync(cancellationToken).ConfigureAwait(false);

        // With no matches the second query is skipped and an empty array is returned with a count
        // of 0.
        if (totalCount == 0)
        {
            return (Array.Empty<TEntity>(), 0);
        }

        // orderBy and orderDirection may be null here and are passed through to the OrderBy
        // extension as they are.
        var orderedQuery = baseQuery.OrderBy(orderBy, orderDirection);

        // Id is the tie-break so pages do not overlap when the sort column has equal values;
        // includes are resolved after paging.
        var items = await orderedQuery
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .ResolveIncludes(includes)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken).ConfigureAwait(false);

        return (items, totalCount);
    }

    public async Task<TEntity?> UpsertAsync(string tenantCode, TEntity entity,
        CancellationToken cancellationToken = default)
    {
        if (entity is null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        // As in AddAsync, a TenantCode already set on the entity is kept, but the lookup below
        // always uses the tenantCode argument.
        if (string.IsNullOrEmpty(entity.TenantCode))
        {
            entity.TenantCode = tenantCode;
        }

        TEntity? existingEntity = null;
        try
        {
            var ctx = Context.Set<TEntity>();
            // This lookup is tracked and does not check IsDeleted, so a soft-deleted row with the
            // same Id and tenant is found and updated in place.
            existingEntity = await ctx
                .FirstOrDefaultAsync(e => e.Id == entity.Id && e.TenantCode == tenantCode, cancellationToken).ConfigureAwait(false);

            // On the update path SetValues copies the incoming scalar values, including IsDeleted,
            // onto the tracked row, and the caller's instance itself is never attached.
            if (existingEntity is null)
            {
                Context.Add(entity);
            }
            else
            {
                // Update tracked entity
                Context.Entry(existingEntity).CurrentValues.SetValues(entity);
            }

            // On the insert path the caller's entity is now tracked; on the update path the
            // tracked one is existingEntity.
            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // The caller's instance is returned in both cases, not the tracked existing one.
            return entity;
        }
        catch (Exception ex)
        {
            // On the update path the caller's entity was never tracked, so the tracked existing
            // instance is detached as well.
            DetachAfterFailedSave(new[] { entity, existingEntity! });
            _logger.LogError(ex, "Failed to upsert entity of type '{entityType}' with Id '{entityId}'", typeof(TEntity).Name, entity.Id);
            return default;
        }
    }

    public async Task<int> SoftDeleteWhereAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
    {
        // This query is tracked, so the loaded entities are already in the context before they are
        // flagged.
        var listToDelete = await Context.Set<TEntity>()
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .ToListAsync(cancellationToken).ConfigureAwait(false);

        // With nothing matching, 0 is returned before any save.
        if (!listToDelete.Any())
        {
            return 0;
        }

        var now = DateTime.UtcNow;
        foreach (var entity in listToDelete)
        {
            entity.IsDeleted = true;
            entity.DeletedDateTime = now;
        }

        try
        {
            // UpdateRange marks all properties of every entity modified, and the result is
            // SaveChanges' count of written rows.
            Context.UpdateRange(listToDelete);
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (DbUpdateException e)
        {
            DetachAfterFailedSave(listToDelete);
            _logger.LogError(e, "Failed to soft delete entities of type '{entityType}' for tenant '{tenantCode}'", typeof(TEntity).Name, tenantCode);
            return 0;
        }
    }

    public Task<TEntity[]> GetModifiedAfterAsync(string tenantCode, DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // The comparison is strict, so a row whose ModifiedDate equals modifiedAfterUtc is not
        // returned; results come in ascending ModifiedDate order.
        var query = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Modified After --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted && p.ModifiedDate > modifiedAfterUtc)
            .OrderBy(p => p.ModifiedDate)
            .AsNoTracking();

        return query.ToArrayAsync(cancellationToken);
    }

    public Task<bool> ExistsAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default)
    {
        // Only a boolean is fetched, so no entity is materialized even though tracking is not
        // turned off.
        var query = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Exists Check --")
            .Where(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted);
            
        return query.AnyAsync(cancellationToken);
    }

    public Task<TEntity?> GetLatestAsync(string tenantCode, Expression<Func<TEntity, bool>>? predicate = null, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        var query = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Latest --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);
            
        if (predicate != null)
        {
            query = query.Where(predicate);
        }

        // The newest row by CreatedDate is returned; if several share that CreatedDate, which one
        // comes back is up to the database.
        return query
            .OrderByDescending(e => e.CreatedDate)
            .AsNoTracking()
            .FirstOrDefaultAsync(cancellationToken);
    }

    public Task<int> ExecuteSqlAsync(string sql, object[] parameters, CancellationToken cancellationToken = default)
    {
        // A null parameters array becomes an empty one; the result is the affected-row count
        // reported by the database.
        return Context.Database.ExecuteSqlRawAsync(sql, parameters ?? Array.Empty<object>(), cancellationToken);
    }

    public Task<TResult[]> ExecuteSqlAsync<TResult>(string sql, object[] parameters, CancellationToken cancellationToken = default)
    {
        // The raw query is mapped column by column onto TResult and read fully into an array.
        return Context.Database.SqlQueryRaw<TResult>(sql, parameters ?? Array.Empty<object>())
            .ToArrayAsync(cancellationToken);
    }

    public async Task RunInTransactionAsync(Func<CancellationToken, Task> action, CancellationToken cancellationToken = default)
    {
        // Unlike UpdatePartialAsync this does not check for an existing transaction before
        // beginning one.
        await using var transaction = await Context.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            await action(cancellationToken).ConfigureAwait(false);
            await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // The rollback runs for any exception from the action or the commit, and the original
            // exception is rethrown.
            await transaction.RollbackAsync(cancellationToken).ConfigureAwait(false);
            throw;
        }
    }

    /// <summary>
    /// Work done through the returned context shares the change tracker with this repository,
    /// including entities left tracked by its methods.
    /// </summary>
    public CyvitixDbContext GetContext() => Context;

    public (string orderBy, string orderDirection) SanitizeOrderBy(string? orderBy, string? orderDirection)
    {
        // Only an explicit non-empty value other than "desc" gives ASC; null, empty or any casing
        // of "desc" gives DESC, e.g. "asc" → ASC, null → DESC, "up" → ASC.
        var direction = string.IsNullOrEmpty(orderDirection) || orderDirection.Equals("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        // The fallback is the lowercase "id", whereas a matched property keeps its declared
        // casing.
        var safeOrderBy = nameof(EntityV2.Id).ToLowerInvariant();

        if (!string.IsNullOrEmpty(orderBy))
        {
            var properties = typeof(TEntity).GetProperties();
            foreach (var prop in properties)
            {
                // The match ignores case but the declared name is returned, e.g. "createddate"
                // becomes "CreatedDate" when TEntity has that property; any unmatched name falls
                // back to "id".
                if (prop.Name.Equals(orderBy, StringComparison.OrdinalIgnoreCase))
                {
                    safeOrderBy = prop.Name;
                    break;
                }
            }
        }

        return (safeOrderBy, direction);
    }
}
