/*
 * Declares the asynchronous data-access contract for entities that both derive from EntityV2 and
 * implement IEntityV2, covering inserts, reads, counts, removals, updates and raw SQL. Many
 * operations come in pairs, one scoped by a tenantCode argument and one without it. Read overloads
 * end with a params array of include expressions, which name related properties to load with the
 * results. Paged overloads take skip, limit and free-text orderBy and orderDirection strings, and
 * SanitizeOrderBy reduces such strings to a non-nullable pair.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

/// <summary>
/// The constraint needs both the base class and the interface, so a type that only implements
/// IEntityV2 cannot be used here.
/// </summary>
public interface IEntityV2Repository<TEntity> where TEntity : EntityV2, IEntityV2
{
    Task<TEntity> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a count rather than the entities; the optional configure callback takes one entity
    /// at a time.
    /// </summary>
    Task<int> AddRangeAsync(string tenantCode, TEntity[] entities, Action<TEntity>? configure = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The optional token comes before the params array, so a caller passing includes must also
    /// supply a token argument first.
    /// </summary>
    Task<TEntity> GetAsync(Guid id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// The array overloads accept several ids in one call and return an array.
    /// </summary>
    Task<TEntity[]> GetAsync(string tenantCode, Guid[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Guid[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Unlike the other tenant-scoped overloads, tenantCode is nullable here.
    /// </summary>
    Task<TEntity[]> GetAsync(string? tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        string? orderBy,
        string? orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate, int skip, int limit, string? orderBy,
        string? orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Projection overloads take a selector and return TResult values; they have no include
    /// parameter.
    /// </summary>
    Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default);

    /// <summary>
    /// Combines filtering, projection and paging with skip, limit and ordering strings.
    /// </summary>
    Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, int skip, int limit, string? orderBy,
        string? orderDirection, CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, int skip, int limit, string? orderBy,
        string? orderDirection, CancellationToken cancellationToken = default);

    Task<TEntity> GetFirstOrDefaultAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Filters on the tenant code alone, with no predicate.
    /// </summary>
    Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// The only single-id lookup with no include parameter.
    /// </summary>
    Task<TEntity> GetFirstOrDefaultByIdAsync(Guid id, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit, string? orderBy,
        string? orderDirection, CancellationToken cancellationToken = default);

    /// <summary>
    /// A call with only tenantCode and a token matches both this and the earlier overload; C#
    /// overload resolution picks the earlier one, because this one would need its params array
    /// expanded to zero items.
    /// </summary>
    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Projects every tenant row through the selector.
    /// </summary>
    Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Each of Any and Count has a form with only a tenant code and a form that adds a predicate.
    /// </summary>
    Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default);
    Task<bool> AnyAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default);
    Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default);
    Task<int> CountAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default);

    /// <summary>
    /// Removes by entity instance, with no tenant argument, and reports the outcome as a bool.
    /// </summary>
    Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default);
    Task<bool> RemoveAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a count rather than a bool.
    /// </summary>
    Task<int> RemoveRangeAsync(string tenantCode, Guid[] ids, CancellationToken cancellationToken = default);

    Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a count for the batch.
    /// </summary>
    Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default);

    /// <summary>
    /// The params array lists the properties to write, as member expressions on the entity.
    /// </summary>
    Task<TEntity> UpdatePartialAsync(TEntity entity, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] properties);

    // Paged query API returning items and totalCount
    Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        int skip, int limit, string? orderBy, string? orderDirection, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    // Upsert: insert or update
    Task<TEntity> UpsertAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    // Bulk soft delete using predicate
    Task<int> SoftDeleteWhereAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    // Incremental sync helpers
    Task<TEntity[]> GetModifiedAfterAsync(string tenantCode, DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Checks by tenant and id together.
    /// </summary>
    Task<bool> ExistsAsync(string tenantCode, Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// The predicate defaults to null, so a caller may pass only a tenant code.
    /// </summary>
    Task<TEntity> GetLatestAsync(string tenantCode,
        Expression<Func<TEntity, bool>>? predicate = null,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

// Raw SQL with placeholders
    Task<int> ExecuteSqlAsync(string sql, object[] parameters, CancellationToken cancellationToken = default);

    /// <summary>
    /// The generic form returns rows mapped to TResult; the non-generic form returns an int.
    /// </summary>
    Task<TResult[]> ExecuteSqlAsync<TResult>(string sql, object[] parameters,
        CancellationToken cancellationToken = default);

// Run multiple operations atomically in a transaction
    Task RunInTransactionAsync(Func<CancellationToken, Task> action, CancellationToken cancellationToken = default);
    
    
    // Expose the underlying context so callers can call SaveChangesAsync when needed
    CyvitixDbContext GetContext();
    
    
    (string orderBy, string orderDirection) SanitizeOrderBy(string? orderBy,
        string? orderDirection);
}
