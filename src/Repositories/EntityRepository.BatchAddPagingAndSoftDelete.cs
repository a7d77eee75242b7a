/*
 * Adds tenant-scoped batch insert, id lookup, paging and soft delete to the generic repository,
 * all working through the shared Context. Every read filters on the tenant code, and the lookup
 * and soft delete also skip rows already flagged as deleted. The paging overloads only fill in
 * defaults and forward to the other GetPagedAsync overloads. Insert and soft delete report failure
 * through their return value, while soft delete's argument checks throw.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.Repositories
{
    public partial class EntityRepository<TEntity> : IEntityRepository<TEntity> where TEntity : Entity, IEntity
    {
        /// <summary>
        /// Because entities is a params array after the optional arguments, a caller wanting the
        /// defaults passes it by name. The count is what SaveChangesAsync reports, which includes
        /// any other pending changes on the shared Context.
        /// </summary>
        public async Task<int> BatchAddRangeAsync(string tenantCode, Action<TEntity>? configure = null, CancellationToken cancellationToken = default, params TEntity[] entities)
        {
            // The callback runs before AddRange, so whatever it sets on each entity is part of the
            // insert.
            if (configure != null)
            {
                foreach (var entity in entities)
                {
                    configure(entity);
                }
            }

            try
            {
                Context.AddRange(entities);
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Failures are logged and reported as 0 rows saved rather than thrown; the entities
                // are detached so a later save does not retry them.
                foreach (var entity in entities)
                    Context.Entry(entity).State = EntityState.Detached;
                _logger.LogError(e, "Failed to add range entity of type '{entityType}' and tenant code '{tenantCode}'.", typeof(TEntity).Name, tenantCode);
                return 0;
            }
        }

        public async Task<string[]> GetByIdsAsync(string tenantCode, string[] ids, CancellationToken cancellationToken = default)
        {
            // Returns the subset of ids that exist as live rows for the tenant. For example, ids
            // ["a","b"] where only "a" is stored and not deleted gives ["a"].
            return await Context.Set<TEntity>().Where(p => p.TenantCode == tenantCode && !p.IsDeleted && ids.Contains(p.Id)).Select(p => p.Id).ToArrayAsync(cancellationToken).ConfigureAwait(false);
        }

        // Paging with defaults for the optional arguments; the IEntityRepository overloads do the
        // work, so TotalCount is the total across all pages and Id breaks ties in the order. Without
        // a selector the projection pages the entities themselves.
        public Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(
            string tenantCode,
            Expression<Func<TEntity, bool>>? predicate = null,
            CancellationToken cancellationToken = default,
            string? orderBy = "Id",
            string orderDirection = "asc",
            int skip = 0,
            int limit = 50,
            params Expression<Func<TEntity, object>>[]? includes)
            => GetPagedAsync(tenantCode, predicate ?? (p => true), skip, limit, orderBy, orderDirection, cancellationToken, includes);

        /// <summary>
        /// The default selector casts each entity to TResult through object. Calling without a
        /// selector therefore only makes sense when TResult is TEntity or a type it derives from.
        /// </summary>
        public Task<(TResult[] Items, int TotalCount)> GetPagedAsync<TResult>(
            string tenantCode,
            Expression<Func<TEntity, bool>>? predicate = null,
            CancellationToken cancellationToken = default,
            string? orderBy = "Id",
            string orderDirection = "asc",
            int skip = 0,
            int limit = 50,
            Expression<Func<TEntity, TResult>>? selector = null)
            => GetPagedAsync(tenantCode, predicate ?? (p => true), selector ?? (p => (TResult)(object)p), skip, limit, orderBy, orderDirection, cancellationToken);

        public async Task<bool> SoftDeleteAsync(string tenantCode, string id, CancellationToken cancellationToken = default)
        {
            // Null and empty are both rejected, and by throwing rather than returning false.
            if (string.IsNullOrEmpty(tenantCode))
            {
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
            }

            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id), "Entity id is required");
            }

            // The row is loaded untracked, so Update below attaches this copy and marks every
            // property modified. As a result, the whole row is written, not just the two delete
            // fields.
            var entity = await Context.Set<TEntity>()
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                        p.TenantCode == tenantCode &&
                        p.Id == id &&
                        p.IsDeleted == false
                    ).ConfigureAwait(false);

            // A missing id, another tenant's row, or a row already soft-deleted all land here, so
            // deleting twice returns false the second time.
            if (entity == null)
            {
                _logger.LogWarning("Entity not found with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
                return false;
            }

            entity.IsDeleted = true;
            entity.DeletedDateTime = DateTime.UtcNow;

            try
            {
                Context.Update(entity);
                // True only when at least one row was written.
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false) > 0;
            }
            catch (DbUpdateException e)
            {
                _logger.LogError(e, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
                return false;
            }
        }
    }
}
