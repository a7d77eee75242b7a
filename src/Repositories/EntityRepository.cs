/*
 * Generic Entity Framework Core repository for one entity type whose rows carry a TenantCode and
 * are soft-deleted through IsDeleted. Apart from the raw SQL methods, every query skips rows
 * marked IsDeleted, and most also match the given tenant code; the ones that do not are
 * cross-tenant by design. Add, update and remove save through the single shared CyvitixDbContext
 * straight away. When the save throws DbUpdateException, they detach the entity, log the error and
 * return null or false instead of throwing. Range, upsert and bulk delete calls are handed to
 * BatchAddRangeAsync, UpdateEntitiesAsync, SoftDeleteAsync, BulkSoftDeleteEntitiesAsync and
 * UpsertEntityAsync.
 */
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
using Microsoft.Extensions.Logging;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

public partial class EntityRepository<TEntity> : IEntityRepository<TEntity>
    where TEntity : Entity, IEntity
{
    // Id lists longer than this are read in batches (GetByIdsBatchedAsync).
    private const int MaxIdBatchSize = 500;

    /// <summary>
    /// Used only to log failed writes; reads do not log.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// The context is shared by every method, so one repository instance runs one database
    /// operation at a time, as a DbContext requires.
    /// </summary>
    public EntityRepository(CyvitixDbContext context, ILogger<EntityRepository<TEntity>> logger)
    {
        // Assigned only here; the private setter keeps it fixed for the repository's lifetime.
        Context = context;
        _logger = logger;
    }

    /// <summary>
    /// Derived types reach the same context instance that this class saves through.
    /// </summary>
    protected CyvitixDbContext Context { get; private set; }

    // --- Add ---

    public async Task<TEntity> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default)
    {
        // A TenantCode already set on the entity wins; the argument only fills a blank one.
        if (string.IsNullOrEmpty(entity.TenantCode))
            entity.TenantCode = tenantCode;

        // Add marks the entity and any new entities it references as Added; SaveChangesAsync then
        // writes them all in one call.
        try
        {
            var entry = Context.Add(entity);
            // A save that reports zero affected rows returns null, the same as a failed one, so
            // callers cannot tell the two apart.
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false) > 0 ? entry.Entity : null;
        }
        catch (DbUpdateException e)
        {
            // The failed entity is detached so the next save on this context does not retry it.
            Context.Entry(entity).State = EntityState.Detached;
            // The tenant code logged is the argument, which may differ from the TenantCode already
            // set on the entity.
            _logger.LogError(e, "Failed to add entity of type '{entityType}' and tenant code '{tenantCode}'.", typeof(TEntity).Name, tenantCode);
            // Failure is reported by a null result; the exception does not reach the caller.
            return null;
        }
    }

    /// <summary>
    /// The arguments are reordered for BatchAddRangeAsync, which takes the entities last; configure
    /// may be null.
    /// </summary>
    public Task<int> AddRangeAsync(string tenantCode, TEntity[] entities, Action<TEntity> configure = null,
        CancellationToken cancellationToken = default)
        => BatchAddRangeAsync(tenantCode, configure, cancellationToken, entities);

    // --- Get by id ---

    public Task<TEntity> GetAsync(string id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Not tenant-scoped: the id alone selects the row.
        return Context.Set<TEntity>()
            .AsSplitQuery()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Id with Include --")
            .ResolveIncludes(includes)
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.Id == id && t.IsDeleted == false, cancellationToken);
    }

    /// <summary>
    /// This tenant-scoped lookup, unlike the id-only overload above, does not ask for a split
    /// query. A row with the right id but another tenant's code returns null.
    /// </summary>
    public Task<TEntity> GetAsync(string tenantCode, string id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Id with Include --")
            .ResolveIncludes(includes)
            .AsNoTracking()
            .FirstOrDefaultAsync(e => e.TenantCode == tenantCode && e.Id == id && e.IsDeleted == false, cancellationToken);
    }

    /// <summary>
    /// The selector runs in the database after filtering, so only the projected values are fetched.
    /// Ids that are unknown or belong to another tenant are left out, so the result may be shorter
    /// than ids.
    /// </summary>
    public Task<TResult[]> GetAsync<TResult>(string tenantCode, string[] ids, Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Ids with Selector --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && ids.Contains(p.Id) && p.IsDeleted == false)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// ids.Contains is translated into a SQL IN-style test. Duplicate ids return the row once, and
    /// no order is applied to the result.
    /// </summary>
    public Task<TEntity[]> GetAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Ids with Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && ids.Contains(p.Id) && p.IsDeleted == false)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Like the overload above but without the tenant filter, so ids from any tenant match.
    /// </summary>
    public Task<TEntity[]> GetAsync(string[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Ids with Include --")
            .ResolveIncludes(includes)
            .Where(p => ids.Contains(p.Id) && p.IsDeleted == false)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    // --- FirstOrDefault ---

    public Task<TEntity> GetFirstOrDefaultAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // The tenant and deletion filters run before the caller's predicate. No order is applied,
        // so when several rows match, the database decides which one comes first.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .AsNoTracking()
            .FirstOrDefaultAsync(predicate, cancellationToken);
    }

    /// <summary>
    /// Not tenant-scoped; only the deletion filter is added to the predicate.
    /// </summary>
    public Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .AsNoTracking()
            .FirstOrDefaultAsync(predicate, cancellationToken);
    }

    /// <summary>
    /// Filtering happens before projection, so the predicate sees the full entity while the result
    /// holds only the selected value. When nothing matches, the default of TResult is returned.
    /// </summary>
    public Task<TResult> GetFirstOrDefaultAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Predicate & Selector --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector)
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// Same match as the id-only GetAsync but without includes or split query; not tenant-scoped.
    /// </summary>
    public Task<TEntity> GetFirstOrDefaultByIdAsync(string id, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Id --")
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.Id == id && t.IsDeleted == false, cancellationToken);
    }

    /// <summary>
    /// Returns an arbitrary live row of the tenant, since no order is applied.
    /// </summary>
    public Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .AsNoTracking()
            .FirstOrDefaultAsync(cancellationToken);
    }

    /// <summary>
    /// The explicit empty array makes the call bind to the include overload. Without it, the
    /// two-argument call would resolve back to this method.
    /// </summary>
    public Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default)
        => GetFirstOrDefaultByTenantCodeAsync(tenantCode, cancellationToken, []);

    // --- Get by predicate ---

    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // The predicate is added as a second Where, so it narrows the tenant and deletion filters
        // and cannot widen them.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Rows of every tenant can match.
    /// </summary>
    public Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Not tenant-scoped: rows of every tenant can match.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Include --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .Where(predicate)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Cross-tenant like the overload above, with the selector applied in the database after
    /// filtering.
    /// </summary>
    public Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Selector --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Passes null for both orderBy and orderDirection, and an empty include list.
    /// </summary>
    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        CancellationToken cancellationToken = default)
        => GetAsync(tenantCode, predicate, skip, limit, null, null, cancellationToken, []);

    /// <summary>
    /// Returns every match with no skip or take. Id is the secondary key, so rows that tie on the
    /// caller's column come back in a fixed order.
    /// </summary>
    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default)
    {
        // orderBy and orderDirection go through the OrderBy extension without passing through
        // SanitizeOrderBy here.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, OrderBy & OrderDirection --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// The trailing empty array picks the include overload below rather than this one.
    /// </summary>
    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default)
        => GetAsync(tenantCode, predicate, skip, limit, orderBy, orderDirection, cancellationToken, []);

    /// <summary>
    /// Includes are resolved after Skip and Take, so they attach related data only to the rows on
    /// the page. For example, skip 40 and limit 20 return rows 41 to 60 of the ordered set.
    /// </summary>
    public Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // Id breaks ties in the caller's order, so pages neither repeat nor drop rows.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Skip, Limit, OrderBy, OrderDirection & Include --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .ResolveIncludes(includes)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Like the tenant predicate overload, but the selector shapes each row and no includes are
    /// taken.
    /// </summary>
    public Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Selector --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Ordering, paging and projection all run in the database. Because the selector comes last,
    /// orderBy names a column of the entity, not of TResult.
    /// </summary>
    public Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Selector, Skip, Limit, OrderBy & OrderDirection --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .OrderBy(orderBy, orderDirection)
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    // --- Count / Any ---

    public Task<int> CountAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
    {
        // The count runs in SQL and counts the live rows of the tenant that match the predicate.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode With Predicate --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .Where(predicate)
            .CountAsync(cancellationToken);
    }

    /// <summary>
    /// Counts every live row of the tenant, equal to the predicate overload called with p =&gt;
    /// true.
    /// </summary>
    public Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode --")
            .CountAsync(p => p.TenantCode == tenantCode && p.IsDeleted == false, cancellationToken);
    }

    /// <summary>
    /// Stops at the first matching row in the database, so it costs less than comparing CountAsync
    /// with zero.
    /// </summary>
    public Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode --")
            .AnyAsync(p => p.TenantCode == tenantCode && p.IsDeleted == false, cancellationToken);
    }

    /// <summary>
    /// The tenant and deletion filters come first; AnyAsync then tests the caller's predicate.
    /// </summary>
    public Task<bool> AnyAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode With Predicate --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .AnyAsync(predicate, cancellationToken);
    }

    // --- All for a tenant ---

    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default)
        => GetAllForTenantCodeAsync(tenantCode, cancellationToken, []);

    /// <summary>
    /// The empty array sends the call to the include overload that also validates the tenant code.
    /// </summary>
    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default)
        => GetAllForTenantCodeAsync(tenantCode, skip, limit, orderBy, orderDirection, cancellationToken, []);

    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // A null or empty tenant code is rejected: no row would match, and an empty result would
        // hide the caller's mistake.
        if (string.IsNullOrEmpty(tenantCode))
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");

        // Unlike the paged form, this returns the whole tenant set in no particular order.
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Include --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Same tenant-code guard as above, then the predicate form of GetAsync.
    /// </summary>
    public Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        if (string.IsNullOrEmpty(tenantCode))
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");

        // The predicate p => true adds no condition, so paging and ordering cover all live rows of
        // the tenant.
        return GetAsync(tenantCode, p => true, skip, limit, orderBy, orderDirection, cancellationToken, includes);
    }

    /// <summary>
    /// No guard on tenantCode here, so a null or empty code yields an empty array instead of an
    /// exception.
    /// </summary>
    public Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Selector --")
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false)
            .AsNoTracking()
            .Select(selector)
            .ToArrayAsync(cancellationToken);
    }

    // --- Update ---

    public async Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        // A null entity throws before any database work; the other failures are reported through
        // the return value.
        if (entity is null)
            throw new ArgumentNullException(nameof(entity));

        try
        {
            // Update marks the entity as Modified, so all of its mapped columns are written, not
            // only the ones that changed.
            var entry = Context.Update(entity);
            // The affected row count is not checked. A row that no longer exists raises
            // DbUpdateConcurrencyException, which derives from DbUpdateException and so lands in
            // the catch below.
            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            // The returned entity is the same instance the caller passed in.
            return entry.Entity;
        }
        catch (DbUpdateException e)
        {
            // Detaching keeps the failed change out of later saves on this shared context.
            Context.Entry(entity).State = EntityState.Detached;
            _logger.LogError(e, "Failed to update entity with Id '{entityId}' and Tenant Code '{tenantCode}'", entity.Id, entity.TenantCode);
            return null;
        }
    }

    /// <summary>
    /// UpdateEntitiesAsync does the work; the result is a count.
    /// </summary>
    public Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default)
        => UpdateEntitiesAsync(entities, cancellationToken);

    // --- Remove (soft delete) ---

    public async Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default)
    {
        // Guard before the flags are set, so a null argument changes nothing.
        if (entity is null)
            throw new ArgumentNullException(nameof(entity));

        // The flags are set on the caller's object before saving, so after a failed save the
        // object still reads as deleted though the row is not.
        entity.IsDeleted = true;
        // UTC time is stored, in line with the Utc names of the date filters further down.
        entity.DeletedDateTime = DateTime.UtcNow;

        try
        {
            // Saved as an ordinary update: the row stays in the table, and only its IsDeleted and
            // DeletedDateTime change.
            Context.Update(entity);
            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (DbUpdateException e)
        {
            Context.Entry(entity).State = EntityState.Detached;
            // This failure is logged at information level, unlike the add and update failures,
            // which are logged as errors.
            _logger.LogInformation(e, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'", entity.Id, entity.TenantCode);
            return false;
        }
    }

    /// <summary>
    /// SoftDeleteAsync does the work, by tenant and id; the caller does not load the entity first.
    /// </summary>
    public Task<bool> RemoveAsync(string tenantCode, string id, CancellationToken cancellationToken = default)
        => SoftDeleteAsync(tenantCode, id, cancellationToken);

    /// <summary>
    /// The tenant guard is the only check; ids goes into the predicate as given.
    /// </summary>
    public async Task<int> RemoveRangeAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(tenantCode))
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");

        // Unknown, foreign or already deleted ids are skipped; the count covers rows changed.
        return await BulkSoftDeleteEntitiesAsync(p => ids.Contains(p.Id), tenantCode, cancellationToken).ConfigureAwait(false);
    }

    // --- Extended ---

    public async Task<DomainModels.TenantPhoneNumber> GetTenantPhoneNumberWithCalee(string phoneNumber, CancellationToken cancellationToken = default)
    {
        // Looked up by number across tenants; the callee is loaded only when a number matched.
        var entity = await Context.Set<DomainModels.TenantPhoneNumber>()
            .TagWith($"-- {typeof(TEntity).Name}: Get TenantPhoneNumber by PhoneNumber --")
            .AsNoTracking()
            .FirstOrDefaultAsync(t => t.PhoneNumber == phoneNumber && t.IsDeleted == false, cancellationToken)
            .ConfigureAwait(false);

        // When no number matches, the null result is returned without a second lookup.
        if (entity != null)
            entity.Callee = await entity.GetCaleeEntityAsync(Context).ConfigureAwait(false);

        return entity;
    }

    // --- Raw SQL ---

    public Task<TEntity[]> ExecuteSql(FormattableString query, CancellationToken cancellationToken = default)
    {
        // The interpolated values are sent as database parameters.
        return Context.Set<TEntity>().FromSqlInterpolated(query).AsNoTracking().ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// The query text is sent exactly as given; nothing is bound as a parameter.
    /// </summary>
    public Task<TEntity[]> ExecuteSql(string query, CancellationToken cancellationToken = default)
    {
        return Context.Set<TEntity>().FromSqlRaw(query).AsNoTracking().ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Runs against the database rather than the entity set, so the statement need not return rows
    /// of TEntity.
    /// </summary>
    public Task<int> ExecuteSqlCount(string query, CancellationToken cancellationToken = default)
    {
        // Runs the statement and returns the number of rows it affected.
        return Context.Database.ExecuteSqlRawAsync(query, cancellationToken);
    }

    /// <summary>
    /// No cancellation token is accepted, so this count cannot be cancelled.
    /// </summary>
    public Task<int> FromSqlRawCount(string sql, params object[] parameters)
    {
        // Placeholders such as {0} in sql are bound to parameters by position; the rows the query
        // returns are counted in the database.
        return Context.Set<TEntity>().FromSqlRaw(sql, parameters).CountAsync();
    }

    /// <summary>
    /// The interpolated values become parameters, and the count is taken over the rows the query
    /// returns.
    /// </summary>
    public Task<int> FromSqlInterpolatedCount(FormattableString sql)
    {
        return Context.Set<TEntity>().FromSqlInterpolated(sql).CountAsync();
    }

    /// <summary>
    /// Exposes the same context instance, so anything a caller tracks through it is written by this
    /// repository's next save.
    /// </summary>
    public CyvitixDbContext GetContext() => Context;

    /// <summary>
    /// Example: ("createddate", null) yields ("CreatedDate", "DESC") when TEntity has a CreatedDate
    /// property; ("foo", "asc") yields ("id", "ASC").
    /// </summary>
    public (string orderBy, string orderDirection) SanitizeOrderBy(string orderBy, string orderDirection)
    {
        // "DESC" for null, empty or "desc" in any case, "ASC" otherwise.
        var direction = string.IsNullOrEmpty(orderDirection) || orderDirection.Equals("desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        // An unknown name falls back to "id", so the column is always a property name and never
        // raw caller text.
        var safeOrderBy = nameof(Entity.Id).ToLowerInvariant();

        // Null or empty orderBy keeps the "id" default without any reflection lookup.
        if (!string.IsNullOrEmpty(orderBy))
        {
            // Array.Find returns the first property whose name matches ignoring case, and its
            // declared spelling replaces the caller's text.
            var property = Array.Find(typeof(TEntity).GetProperties(),
                p => p.Name.Equals(orderBy, StringComparison.OrdinalIgnoreCase));
            // No match leaves the "id" default in place.
            if (property != null)
                safeOrderBy = property.Name;
        }

        return (safeOrderBy, direction);
    }

    /// <summary>
    /// Tenant-scoped lookup by id; when a record is found, its Callee is filled in from the same
    /// context.
    /// </summary>
    public async Task<DomainModels.CallRecord> GetCallRecordWithCallee(string tenantCode, string callRecordId, CancellationToken cancellationToken = default)
    {
        var entity = await Context.Set<DomainModels.CallRecord>()
                                .AsSplitQuery()
                                 .TagWith($"-- {typeof(TEntity).Name}: Get by Id with Include --")
                                 .AsNoTracking()
                                 .FirstOrDefaultAsync(t => t.TenantCode == tenantCode && t.Id == callRecordId && t.IsDeleted == false, cancellationToken)
                                 .ConfigureAwait(false);

        // A missing or foreign record returns null without loading a callee.
        if (entity != null)
            entity.Callee = await entity.GetCaleeEntityAsync(Context).ConfigureAwait(false);

        return entity;
    }
    /// <summary>
    /// The result is the concatenation of the per-batch reads, grouped by batch.
    /// </summary>
    public async Task<TEntity[]> GetByIdsBatchedAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes)
    {
        // Null and empty id arrays return an empty array with no query.
        if (ids == null || ids.Length == 0)
            return [];

        // Up to 500 ids are read in one GetAsync call.
        if (ids.Length <= MaxIdBatchSize)
            return await GetAsync(tenantCode, ids, cancellationToken, includes).ConfigureAwait(false);

        // Process in batches for very large sets
        var results = new List<TEntity>();
        // Ids are grouped by their position divided by 500. For 1,200 ids, that gives batches of
        // 500, 500 and 200, so three queries.
        var batches = ids
            .Select((id, index) => new { id, index })
            .GroupBy(x => x.index / MaxIdBatchSize)
            .Select(g => g.Select(x => x.id).ToArray());

        // Batches are awaited one after another because the shared context cannot run two queries
        // at once. An id repeated in two different batches brings its row back twice.
        foreach (var batch in batches)
        {
            var batchResults = await GetAsync(tenantCode, batch, cancellationToken, includes).ConfigureAwait(false);
            results.AddRange(batchResults);
        }

        return results.ToArray();
    }

    /// <summary>
    /// Returns the subset of ids that name live rows of the tenant. Example: for [a, b, c], where b
    /// is deleted and c belongs to another tenant, the result is [a].
    /// </summary>
    public async Task<string[]> GetExistingIdsAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default)
    {
        if (ids == null || ids.Length == 0)
            return [];

        // Only the Id column is selected, so no entity is materialised.
        return await Context.Set<TEntity>()
                            .TagWith($"-- {typeof(TEntity).Name}: Get Existing Ids --")
                            .AsNoTracking()
                            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false && ids.Contains(p.Id))
                            .Select(p => p.Id)
                            .ToArrayAsync(cancellationToken);
    }

    /// <summary>
    /// Runs two queries over the same filters: one counts all matches, the other reads one ordered
    /// page.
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
        // A zero count returns early and skips the page query.
        if (totalCount == 0)
            return ([], 0);

        // Apply ordering: prefer custom orderBy, fall back to CreatedDate descending
        if (!string.IsNullOrEmpty(orderBy))
        {
            // Id is the secondary key so that pages stay stable when the caller's column has ties.
            queryable = queryable.OrderBy(orderBy, orderDirection).ThenBy(e => e.Id);
        }
        else
        {
            // Without an orderBy, the newest rows come first and Id breaks ties.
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

        // The count covers every match, not just the page. For example, skip 20 and limit 10 over
        // 35 matches return 10 items with a count of 35; a skip past the end returns no items and
        // a count of 35.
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
        // No includes are applied; the selector alone decides the shape and columns of the result.
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Paged (Projected) --")
            .Where(e => e.TenantCode == tenantCode && e.IsDeleted == false)
            .Where(predicate);

        // This count uses the same filters as the items query, so it matches what paging walks
        // through. If nothing matches, the projection query never runs.
        var totalCount = await queryable.CountAsync(cancellationToken);
        // Same early return as the entity overload above.
        if (totalCount == 0)
            return ([], 0);

        // The ordering rules are the same as in the entity overload: the caller's column with Id
        // as a tie-breaker, or newest CreatedDate first.
        if (!string.IsNullOrEmpty(orderBy))
        {
            queryable = queryable.OrderBy(orderBy, orderDirection).ThenBy(e => e.Id);
        }
        else
        {
            queryable = queryable
                .OrderByDescending(e => e.CreatedDate)
                .ThenBy(e => e.Id);
        }

        // Select comes after Skip and Take, so the ordering and paging work on entity columns
        // before projection.
        var items = await queryable
            .Skip(skip)
            .Take(limit)
            .Select(selector)
            .ToArrayAsync(cancellationToken);

        return (items, totalCount);
    }

    /// Upsert (insert or update) entity; UpsertEntityAsync does the work.
    public Task<TEntity> UpsertAsync(
        string tenantCode,
        TEntity entity,
        CancellationToken cancellationToken = default)
        => UpsertEntityAsync(entity, tenantCode, cancellationToken);

    /// Soft delete entities by predicate; BulkSoftDeleteEntitiesAsync does the work.
    public Task<int> SoftDeleteWhereAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default)
        => BulkSoftDeleteEntitiesAsync(predicate, tenantCode, cancellationToken);

    /// Get entities modified after a specific UTC timestamp
    public async Task<TEntity[]> GetModifiedAfterAsync(
        string tenantCode,
        DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes)
    {
        // The comparison is strict, so a row whose ModifiedDate equals the cutoff is left out.
        // Results are sorted oldest change first, so the last item carries the newest
        // ModifiedDate.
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
        // The range is half-open, from start inclusive to end exclusive. Consecutive windows such
        // as midnight to midnight therefore count each row once.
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
        // Tenant-scoped existence test, answered with AnyAsync without loading the row.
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
        // The optional predicate is added only when given, so a null predicate returns the
        // tenant's newest live row.
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get Latest --")
            .ResolveIncludes(includes)
            .Where(p => p.TenantCode == tenantCode && p.IsDeleted == false);

        // The predicate narrows the tenant and deletion filters and never replaces them.
        if (predicate != null)
            queryable = queryable.Where(predicate);

        // The newest CreatedDate wins. An empty match returns null.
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
        // Reads every live row of every tenant in one unpaged query.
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
        // Rows from all tenants are ordered by the caller's column, and only the deletion filter
        // applies.
        var queryable = Context.Set<TEntity>()
            .TagWith($"-- {typeof(TEntity).Name}: Get All (Cross-Tenant) with Pagination --")
            .ResolveIncludes(includes)
            .Where(p => p.IsDeleted == false)
            .OrderBy(orderBy, orderDirection);

        // Id breaks ties before paging, the same as in the tenant-scoped paged reads.
        return await queryable
            .ThenBy(e => e.Id)
            .Skip(skip)
            .Take(limit)
            .AsNoTracking()
            .ToArrayAsync(cancellationToken);
    }
}
