/*
 * Declares the data-access contract for entity types keyed by a long id. Many reads come in pairs,
 * one taking a tenantCode string and one without it. Reads can combine a filter predicate, a
 * projection selector, skip/limit paging with string sort fields, and a params list of include
 * expressions. Predicates, selectors and includes are expression trees rather than compiled
 * delegates, so an implementation can inspect or translate them instead of running them. Raw SQL,
 * transactions and the underlying CyvitixDbContext are exposed alongside the typed methods.
 */
using System.Linq.Expressions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

/// <summary>
/// Both constraints apply at once: TEntity must derive from EntityIdentity and also implement
/// IEntityIdentity, so a type that only implements the interface cannot be used here.
/// </summary>
public interface IEntityIdentityRepository<TEntity>
    where TEntity : EntityIdentity, IEntityIdentity
{
    Task<TEntity> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// configure is a plain delegate, not an expression tree, and defaults to null, so callers can
    /// leave it out; the result is an int rather than the added entities.
    /// </summary>
    Task<int> AddRangeAsync(string tenantCode, TEntity[] entities, Action<TEntity> configure = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Because the optional token sits before the params array, a caller who passes include
    /// expressions positionally must first pass a token, even default or CancellationToken.None;
    /// the same holds for every overload shaped this way.
    /// </summary>
    Task<TEntity> GetAsync(long id, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetAsync(string tenantCode, long id,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(string tenantCode, long[] ids,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(long[] ids,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// orderBy and orderDirection are free strings, not expressions; SanitizeOrderBy returns a pair
    /// of the same shape.
    /// </summary>
    Task<TEntity[]> GetAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// The selector overloads take no include list and return TResult values rather than entities.
    /// </summary>
    Task<TResult[]> GetAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default);

    Task<TEntity> GetFirstOrDefaultAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Unlike the other single-entity reads, this one accepts no include expressions.
    /// </summary>
    Task<TEntity> GetFirstOrDefaultByIdAsync(long id, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default);

    /// <summary>
    /// A call with only tenantCode, or tenantCode and a token, binds to the earlier overload
    /// without includes, because C# prefers a candidate that applies in its normal form over one
    /// that needs an expanded params array; this one is chosen only when includes are supplied.
    /// </summary>
    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default);

    Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<bool> AnyAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<int> CountAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default);
    Task<bool> RemoveAsync(string tenantCode, long id, CancellationToken cancellationToken = default);
    Task<int> RemoveRangeAsync(string tenantCode, long[] ids, CancellationToken cancellationToken = default);
    Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default);
    Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default);

    /// <summary>
    /// properties is a params list of lambdas, one per property to update; when none are listed the
    /// array passed is empty, not null.
    /// </summary>
    Task<TEntity> UpdatePartialAsync(TEntity entity, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] properties);

    /// <summary>
    /// Returns the item array and an int count as named tuple elements, so callers read
    /// result.Items and result.TotalCount from one call.
    /// </summary>
    Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> UpsertAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    Task<int> SoftDeleteWhereAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The UTC meaning rests only on the parameter name, since DateTime.Kind is not checked by the
    /// signature.
    /// </summary>
    Task<TEntity[]> GetModifiedAfterAsync(string tenantCode, DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<bool> ExistsAsync(string tenantCode, long id, CancellationToken cancellationToken = default);

    /// <summary>
    /// predicate defaults to null, so it can be omitted; to pass includes without a predicate,
    /// callers still pass null and a token positionally first.
    /// </summary>
    Task<TEntity> GetLatestAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate = null,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// parameters is a plain object[], not params, so callers pass an array explicitly rather than
    /// a list of separate arguments.
    /// </summary>
    Task<int> ExecuteSqlAsync(string sql, object[] parameters, CancellationToken cancellationToken = default);
    Task<TResult[]> ExecuteSqlAsync<TResult>(string sql, object[] parameters, CancellationToken cancellationToken = default);

    /// <summary>
    /// The action receives a CancellationToken as its argument, so code inside it can observe
    /// cancellation without capturing the outer token.
    /// </summary>
    Task RunInTransactionAsync(Func<CancellationToken, Task> action,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Exposes the underlying CyvitixDbContext, so callers can work with it directly.
    /// </summary>
    CyvitixDbContext GetContext();

    (string orderBy, string orderDirection) SanitizeOrderBy(string orderBy, string orderDirection);
}
