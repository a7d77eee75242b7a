/*
 * Declares the data-access contract for entity types keyed by string ids. It follows the shape of
 * the long-id repository and adds more. Several tenant-scoped reads gain overloads without
 * includes. A block of methods without a tenantCode parameter covers reads, counts, grouping by
 * tenant and bulk updates. Two members return the concrete TenantPhoneNumber and CallRecord types
 * whatever TEntity is, and raw SQL enters through both plain strings and FormattableString.
 */
using System.Linq.Expressions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

/// <summary>
/// TEntity must both derive from Entity and implement IEntity; ids here are strings, unlike the
/// long ids of IEntityIdentityRepository.
/// </summary>
public interface IEntityRepository<TEntity> where TEntity : Entity, IEntity
{
    //ADD
    Task<TEntity> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    Task<int> AddRangeAsync(string tenantCode, TEntity[] entities, Action<TEntity> configure = null,
        CancellationToken cancellationToken = default);

    //GET(id:single)
    Task<TEntity> GetAsync(string id,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetAsync(string tenantCode, string id,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    //GET(id:multiple)
    Task<TResult[]> GetAsync<TResult>(string tenantCode, string[] ids, Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    //GET(filters:single)
    Task<TEntity> GetFirstOrDefaultAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TResult> GetFirstOrDefaultAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultByIdAsync(string id, CancellationToken cancellationToken = default);

    /// <summary>
    /// With both overloads present, a call passing only tenantCode, or tenantCode and a token,
    /// resolves to the overload without includes, since C# prefers a candidate applicable in normal
    /// form over one needing an expanded params array; this one is reached only when at least one
    /// include is passed.
    /// </summary>
    Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, 
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, 
        CancellationToken cancellationToken = default);

    //GET(filters:multiple)
    Task<TEntity[]> GetAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(string[] ids, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// The skip/limit and orderBy/orderDirection overloads differ by parameter type, int versus
    /// string, so each call binds without ambiguity.
    /// </summary>
    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, string orderBy, string orderDirection,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Example: GetAsync(tenant, predicate, 0, 10, "name", "asc") matches both this and the
    /// includes overload below; C# picks this one because it needs no expanded params array, so the
    /// next overload is reached only with includes.
    /// </summary>
    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default);

    Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default);

    Task<int> CountAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default);

    Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default);

    //GET(filters:all)
    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit,
        string orderBy, string orderDirection, CancellationToken cancellationToken = default);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] includes);

    //Get(filters:all:combined(tenantCode,selector))
    Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode,
        Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default);

    //Exists
    Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default);

    Task<bool> AnyAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default);

    //Update
    Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default);
    Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default);

    //Extended(Tenant+Callee by PhoneNumber)
    Task<TenantPhoneNumber> GetTenantPhoneNumberWithCalee(string phoneNumber, CancellationToken cancellationToken = default);

    //Extended(Callrecord by ID + Callee)
    Task<CallRecord> GetCallRecordWithCallee(string tenantCode, string callrecordId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike its counterpart in IEntityIdentityRepository, cancellationToken has no default here,
    /// so every call must pass one before any property expressions; properties is empty, not null,
    /// when none are listed.
    /// </summary>
    Task<TEntity> UpdatePartialAsync(TEntity entity, CancellationToken cancellationToken, params Expression<Func<TEntity, object>>[] properties);

    //Remove
    Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default);
    Task<bool> RemoveAsync(string tenantCode, string id, CancellationToken cancellationToken = default);
    Task<int> RemoveRangeAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default);

    /// <summary>
    /// A FormattableString keeps the format and its arguments apart, so an implementation can
    /// handle the arguments separately from the SQL text. An interpolated string literal passed to
    /// ExecuteSql binds to the string overload instead, because C# ranks the conversion to string
    /// higher; callers reach this overload only with a value typed as FormattableString.
    /// </summary>
    Task<TEntity[]> ExecuteSql(FormattableString query, CancellationToken cancellationToken = default);

    /// <summary>
    /// This overload carries no separate arguments, so any values have to be part of the query text
    /// itself.
    /// </summary>
    Task<TEntity[]> ExecuteSql(string query, CancellationToken cancellationToken = default);
    Task<int> ExecuteSqlCount(string query, CancellationToken cancellationToken = default);

    CyvitixDbContext GetContext();

    (string orderBy, string orderDirection) SanitizeOrderBy(string orderBy, string orderDirection);

    /// <summary>
    /// parameters is a params array, so values can follow the SQL as separate arguments; neither
    /// this nor the FormattableString count below takes a CancellationToken.
    /// </summary>
    Task<int> FromSqlRawCount(string sql, params object[] parameters);

    Task<int> FromSqlInterpolatedCount(FormattableString sql);

    /// <summary>
    /// Takes the same inputs as GetAsync with tenantCode and a string id array, and differs from it
    /// only in name.
    /// </summary>
    Task<TEntity[]> GetByIdsBatchedAsync(string tenantCode,
        string[] ids,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Returns string ids rather than entities, matching the input type.
    /// </summary>
    Task<string[]> GetExistingIdsAsync(string tenantCode,
        string[] ids,
        CancellationToken cancellationToken = default);

    Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);
    
    /// <summary>
    /// This projected overload takes a selector but no includes, and returns TResult items together
    /// with the count.
    /// </summary>
    Task<(TResult[] Items, int TotalCount)> GetPagedAsync<TResult>(
        string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default);

    Task<TEntity> UpsertAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default);

    Task<int> SoftDeleteWhereAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The UTC meaning of this and of the bounds below rests only on parameter names, since
    /// DateTime.Kind is not checked by the signature.
    /// </summary>
    Task<TEntity[]> GetModifiedAfterAsync(string tenantCode, DateTime modifiedAfterUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetCreatedBetweenAsync(string tenantCode,
        DateTime startUtc, DateTime endUtc,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<bool> ExistsAsync(string tenantCode, string id, CancellationToken cancellationToken = default);

    /// <summary>
    /// predicate defaults to null; to pass includes without a predicate, callers still supply null
    /// and a token positionally first.
    /// </summary>
    Task<TEntity> GetLatestAsync(string tenantCode,
        Expression<Func<TEntity, bool>> predicate = null,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    // Cross-Tenant repository methods
    Task<TEntity[]> GetAllAsync(
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAllAsync(int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAllAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TEntity[]> GetAllAsync(Expression<Func<TEntity, bool>> predicate,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// This projection accepts includes, while the paged projection below does not.
    /// </summary>
    Task<TResult[]> GetAllAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    Task<TResult[]> GetAllAsync<TResult>(Expression<Func<TEntity, bool>> predicate,
        Expression<Func<TEntity, TResult>> selector,
        int skip, int limit,
        string orderBy, string orderDirection,
        CancellationToken cancellationToken = default);

    Task<int> CountAllAsync(CancellationToken cancellationToken = default);

    Task<int> CountAllAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    Task<bool> AnyAllAsync(CancellationToken cancellationToken = default);

    Task<bool> AnyAllAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    Task<TEntity> GetFirstOrDefaultAllAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default,
        params Expression<Func<TEntity, object>>[] includes);

    /// <summary>
    /// Results are an array of named tuples, so callers read TenantCode and Count from each entry;
    /// the overload below has the same result shape with a predicate added.
    /// </summary>
    Task<(string TenantCode, int Count)[]> GetCountByTenantAsync(
        CancellationToken cancellationToken = default);

    Task<(string TenantCode, int Count)[]> GetCountByTenantAsync(
        Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken = default);

    Task<string[]> GetDistinctTenantCodesAsync(
        CancellationToken cancellationToken = default);

    /// <summary>
    /// updateAction is an Action&lt;TEntity&gt; rather than an expression tree, so the change is
    /// written as ordinary C# against a TEntity instance and cannot be translated the way a
    /// predicate can.
    /// </summary>
    Task<int> UpdateAllAsync(Expression<Func<TEntity, bool>> predicate,
        Action<TEntity> updateAction,
        CancellationToken cancellationToken = default);
}
