/*
 * A generic Entity Framework Core repository for entities that carry a tenant code and a
 * soft-delete flag. Reads build untracked queries on the shared context that filter by TenantCode
 * and IsDeleted, and may add includes, a caller predicate, a projection, or string-based ordering
 * with Id as the tie-breaker. Writes go through the same context's change tracker and
 * SaveChangesAsync. When a save fails, the write methods detach the affected entities through
 * DetachAfterFailedSave, log the error (most of them with GetDetailedDbError text), and return
 * null, 0 or false instead of rethrowing. Deletes only set IsDeleted and DeletedDateTime.
 * RunInTransactionAsync wraps several calls in one transaction, and UpdatePartialAsync joins that
 * transaction instead of opening its own.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;
using System.Linq.Expressions;
using System.Reflection;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Extensions;


namespace CYVITIX.Service.Datastore.Postgres.Repositories
{
    /// <summary>
    /// The two constraints give the queries the members they filter and sort on: Id, TenantCode,
    /// IsDeleted, DeletedDateTime, ModifiedDate and CreatedDate.
    /// </summary>
    public class EntityIdentityRepository<TEntity> : IEntityIdentityRepository<TEntity>
        where TEntity : EntityIdentity, IEntityIdentity
    {
        /// <summary>
        /// Holds the typed logger from the constructor. Failed writes are logged here instead of
        /// being thrown to the caller.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Every method uses this one context, so entities tracked by one call are still tracked in
        /// later calls on the same instance. That is why failed saves detach their entities.
        /// </summary>
        public EntityIdentityRepository (CyvitixDbContext context
            , ILogger<EntityIdentityRepository<TEntity>> logger)
        {
            Context = context;            
            _logger = logger;
        }

        /// <summary>
        /// Only the constructor assigns this property. GetContext hands the same instance to
        /// callers.
        /// </summary>
        protected CyvitixDbContext Context { get; private set; }

        /// <summary>
        /// Shared starting query for untracked, tenant-scoped rows that are not soft-deleted. Only
        /// the tenant-and-ids GetAsync overload uses it.
        /// </summary>
        private IQueryable<TEntity> BaseQuery (string tenantCode)
        {
            return Context.Set<TEntity>().AsNoTracking().Where(p => p.TenantCode == tenantCode && !p.IsDeleted);
        }

        /// <summary>
        /// Gets detailed database error information, including Postgres specific data.
        /// </summary>
        private static string GetDetailedDbError(Exception ex)
        {
            // A null exception gives an empty string, so callers can pass any caught exception
            // without a check.
            if (ex is null)
            {
                return string.Empty;
            }

            var errorMessage = new System.Text.StringBuilder();
            Exception? current = ex;

            // Walks the whole InnerException chain and joins the messages with " | Inner: ". For
            // example, an update exception that wraps a Postgres error gives "outer message |
            // Inner: inner message [SqlState=...]".
            while (current is not null)
            {
                if (errorMessage.Length > 0)
                {
                    errorMessage.Append(" | Inner: ");
                }

                errorMessage.Append(current.Message);

                var exceptionType = current.GetType();
                // The type is matched by its full name string, so no compile-time reference to the
                // Npgsql assembly is needed. A type with any other name, including a subclass,
                // gets only its message appended.
                if (exceptionType.FullName == "Npgsql.PostgresException")
                {
                    // Using reflection to safely access PostgresException properties without hard reference
                    try
                    {
                        // GetProperty returns null when a property does not exist, and the
                        // null-conditional GetValue calls below then give null. Missing properties
                        // are simply left out of the text.
                        var sqlStateProp = exceptionType.GetProperty("SqlState");
                        var constraintNameProp = exceptionType.GetProperty("ConstraintName");
                        var detailProp = exceptionType.GetProperty("Detail");

                        var sqlState = sqlStateProp?.GetValue(current) as string;
                        // Each Postgres field is appended only when it has text, so empty fields
                        // do not add empty brackets.
                        if (sqlState is not null && !string.IsNullOrEmpty(sqlState))
                        {
                            errorMessage.Append(" [SqlState=").Append(sqlState).Append(']');
                        }

                        var constraintName = constraintNameProp?.GetValue(current) as string;
                        if (constraintName is not null && !string.IsNullOrEmpty(constraintName))
                        {
                            errorMessage.Append(" [Constraint=").Append(constraintName).Append(']');
                        }

                        var detail = detailProp?.GetValue(current) as string;
                        if (detail is not null && !string.IsNullOrEmpty(detail))
                        {
                            errorMessage.Append(" [Detail=").Append(detail).Append(']');
                        }
                    }
                    catch
                    {
                        // Ignore reflection errors, just continue with basic message
                    }
                }

                // Moving to the inner exception ends the loop once an exception has no inner one.
                current = current.InnerException;
            }

            return errorMessage.ToString();
        }

        /// <summary>
        /// Detaches entities from the change tracker after a failed save operation.
        /// This prevents orphaned tracked entities from corrupting the DbContext state.
        /// </summary>
        private void DetachAfterFailedSave(IEnumerable<TEntity> entities)
        {
            // The set collects the non-null entities to detach. Null items are skipped; for
            // example, UpsertAsync passes its lookup result, which is null when no row existed.
            // Membership uses the entity type's Equals and GetHashCode.
            var targetSet = new HashSet<TEntity>();
            foreach (var item in entities)
            {
                if (item is not null)
                {
                    targetSet.Add(item);
                }
            }

            // With nothing to detach, the change tracker is not read at all.
            if (targetSet.Count == 0)
            {
                return;
            }

            // The entries are copied to a list first, so changing their state does not alter the
            // sequence being looped over.
            var entries = Context.ChangeTracker.Entries<TEntity>().ToList();
            foreach (var entry in entries)
            {
                if (targetSet.Contains(entry.Entity))
                {
                    // A detached entry is forgotten by the context, so a later SaveChangesAsync on
                    // this shared context will not try to write it again. Tracked entities that
                    // are not in the set keep their state.
                    entry.State = EntityState.Detached;
                }
            }
        }

        /// <summary>
        /// The tenantCode argument is copied onto the entity only when the entity has none. An
        /// entity that already carries a tenant code keeps it, even if it differs from the
        /// argument.
        /// </summary>
        public async Task<TEntity> AddAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default)
        {
            //get/check tenantCode
            if(string.IsNullOrEmpty(entity.TenantCode))
            {
                entity.TenantCode = tenantCode;
            }

            try
            {
                // Marks the entity as Added. The save that follows writes every pending change in
                // the shared context, not only this entity.
                var entry = Context.Add(entity);
                var affectedRows = await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

                // If the save reports zero affected rows, the method returns null instead of the
                // entity.
                if (affectedRows > 0)
                {
                    return entry.Entity;
                }
                // Null here means nothing was written, which callers see the same way as a failed
                // save.
                return null;

            }
            catch (DbUpdateException ex)
            {
                // Rollback the state of the entity since it failed to save
                DetachAfterFailedSave(new[] { entity });
                
                // The Postgres SqlState, constraint and detail are added to the log entry, so a
                // unique-key or foreign-key violation can be identified from the log alone.
                var detailedError = GetDetailedDbError(ex);
                _logger.LogError(ex, "Failed to add entity of type '{EntityType}' and tenant code '{TenantCode}'. Database error: {DbError}",
                    typeof(TEntity).Name, tenantCode, detailedError);
                // A failed insert returns null, and the entity is no longer tracked.
                return default;
            }
            catch (Exception ex)
            {
                // Rollback the state of the entity for any other exception
                DetachAfterFailedSave(new[] { entity });

                var detailedError = GetDetailedDbError(ex);
                _logger.LogError(ex, "Failed to add entity of type '{EntityType}' and tenant code '{TenantCode}'. Error: {Error}",
                    typeof(TEntity).Name, tenantCode, detailedError);
                // Any other failure is handled the same way as a database failure: the entity is
                // detached, the error is logged, and null is returned.
                return default;
            }
        }

        /// <summary>
        /// The configure callback runs on each entity before they are added, for example to set
        /// fields that the caller has not filled in. tenantCode is not written onto the entities;
        /// it appears only in the log messages.
        /// </summary>
        public async Task<int> AddRangeAsync(string tenantCode, TEntity[] entities, Action<TEntity> configure = null, CancellationToken cancellationToken = default)
        {
            if (configure != null)
            {
                // The callback runs before the try block, so an exception it throws reaches the
                // caller and nothing has been added to the context yet.
                foreach (var entity in entities)
                {
                    configure(entity);
                }
            }

            try
            {
                Context.AddRange(entities);
                // Returns the row count from SaveChangesAsync. That count covers every pending
                // change in the context, including related rows, not only the entities passed in.
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (DbUpdateException ex)
            {
                // Rollback the state of the entities since the save failed
                DetachAfterFailedSave(entities);

                var detailedError = GetDetailedDbError(ex);
                _logger.LogError(ex, "Failed to add range of type '{EntityType}' and tenant code '{TenantCode}'. Database error: {DbError}",
                    typeof(TEntity).Name, tenantCode, detailedError);
                // A failed range insert returns 0, and every entity in the array has been
                // detached.
                return 0;
            }
            catch (Exception ex)
            {
                // Rollback the state of the entities since the save failed
                DetachAfterFailedSave(entities);

                var detailedError = GetDetailedDbError(ex);
                _logger.LogError(ex, "Failed to add range of type '{EntityType}' and tenant code '{TenantCode}'. Error: {Error}",
                    typeof(TEntity).Name, tenantCode, detailedError);

                return 0;
            }
        }

        /// <summary>
        /// This overload is not tenant-scoped: the id alone selects the row. AsSplitQuery makes EF
        /// load each included collection in its own SQL statement instead of one joined statement.
        /// </summary>
        public async Task<TEntity> GetAsync(long id, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            // TagWith puts the text into the generated SQL as a comment, so the query can be
            // recognized in database logs.
            return await Context.Set<TEntity>()
                .AsSplitQuery()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Id with Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .FirstOrDefaultAsync(t => t.Id == id && !t.IsDeleted, cancellationToken);
        }

        /// <summary>
        /// Tenant-scoped lookup by id. The includes are loaded in a single query because
        /// AsSplitQuery is not applied here.
        /// </summary>
        public async Task<TEntity> GetAsync(string tenantCode, long id, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            return await Context.Set<TEntity>()                
                .ResolveIncludes(includes)
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Id with Include --")
                .AsNoTracking()
                .FirstOrDefaultAsync(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted, cancellationToken);
        }

        public async Task<TEntity[]> GetAsync(string tenantCode, long[] ids, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            // Starts from BaseQuery, which already applies the tenant filter, the soft-delete
            // filter and no tracking. The ids.Contains condition is translated into an SQL
            // membership test, so an empty ids array returns an empty array.
            return await BaseQuery(tenantCode)
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode & Ids with Include --")
                .ResolveIncludes(includes)
                .Where(e => ids.Contains(e.Id))
                .ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// Not tenant-scoped: the ids alone select the rows.
        /// </summary>
        public async Task<TEntity[]> GetAsync(long[] ids, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            // Rows from any tenant whose id is in the list are returned, as long as they are not
            // soft-deleted.
            return await Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Ids with Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(e => ids.Contains(e.Id) && !e.IsDeleted)
                .ToArrayAsync(cancellationToken);
        }

        public async Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {  
            
            // The caller's predicate is combined with the tenant and soft-delete filters by AND,
            // so it can only narrow the result within one tenant.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Include --")
                .ResolveIncludes(includes)
                .AsNoTracking() 
                .Where(p => (p.TenantCode == tenantCode && !p.IsDeleted))
                .Where(predicate).AsNoTracking();

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            // Not tenant-scoped. Only soft-deleted rows are excluded.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Include --")
                .AsNoTracking()
                .ResolveIncludes(includes)
                .Where(p => !p.IsDeleted);

            // A null predicate skips the extra filter, so every non-deleted row across all tenants
            // is returned.
            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<TEntity[]> GetAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            // The ordering comes from the OrderBy(string, string) extension in the Extensions
            // namespace, which is applied to the raw orderBy and orderDirection arguments.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Skip, Limit, OrderBy, OrderDirection & Include --")                
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Where(predicate)
                .OrderBy(orderBy, orderDirection);

            // ThenBy on Id breaks ties in the chosen column, so consecutive pages neither overlap
            // nor skip rows. For example, skip 20 and limit 10 returns positions 21 to 30 of that
            // order. The includes are attached after paging.
            return await query.ThenBy(e => e.Id).Skip(skip).AsNoTracking().Take(limit).AsNoTracking().ResolveIncludes(includes).ToArrayAsync(cancellationToken);
        }

        public async Task<TEntity[]> GetAsync(Expression<Func<TEntity, bool>> predicate, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate, Skip, Limit, OrderBy, OrderDirection & Include --")                
                .AsNoTracking()
                .Where(p => !p.IsDeleted)
                .Where(predicate)
                .OrderBy(orderBy, orderDirection);

            // Same paging and Id tie-breaker as the tenant overload, but across all tenants.
            return await query.ThenBy(e => e.Id).Skip(skip).AsNoTracking().Take(limit).AsNoTracking().ResolveIncludes(includes).ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// The selector is translated into the SELECT list, so only the projected columns are read.
        /// This overload takes no includes.
        /// </summary>
        public async Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default)
        {           
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate & Selector --")
                .AsNoTracking()
                .Where(p => (p.TenantCode == tenantCode && !p.IsDeleted))
                .Where(predicate).AsNoTracking()
                .Select(selector);

            return await query.ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// Projection across all tenants, limited only by the soft-delete filter and the predicate.
        /// </summary>
        public async Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default)
        {
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate & Selector --")
                .AsNoTracking()
                .Where(p => !p.IsDeleted)
                .Where(predicate).AsNoTracking()
                .Select(selector);

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<TResult[]> GetAsync<TResult>(string tenantCode, Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default)
        {
            // Here the projection is applied after Skip and Take, so paging counts entity rows in
            // the chosen order with Id as the tie-breaker, and each page is then projected.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by TenantCode with Predicate, Selector, Skip, Limit, OrderBy & OrderDirection --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Where(predicate).AsNoTracking()
                .OrderBy(orderBy, orderDirection)
                .ThenBy(e => e.Id)
                .Skip(skip).AsNoTracking()
                .Take(limit).AsNoTracking()
                .Select(selector);

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<TResult[]> GetAsync<TResult>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TResult>> selector, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default)
        {
            // The same ordered, paged projection without the tenant filter.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get by Predicate, Selector, Skip, Limit, OrderBy & OrderDirection --")
                .AsNoTracking()
                .Where(p => !p.IsDeleted)
                .Where(predicate).AsNoTracking()
                .OrderBy(orderBy, orderDirection)
                .ThenBy(e => e.Id)
                .Skip(skip).AsNoTracking()
                .Take(limit).AsNoTracking()
                .Select(selector);

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<TEntity> GetFirstOrDefaultAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            // No ordering is applied, so when several rows match, the database decides which one
            // comes back first.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Predicate & Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            return await query.Where(predicate).AsNoTracking().FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<TEntity> GetFirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            // Not tenant-scoped: the first non-deleted match from any tenant.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Predicate & Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => !p.IsDeleted);

            return await query.Where(predicate).AsNoTracking().FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<TEntity> GetFirstOrDefaultByTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            // Returns some row of the tenant, with no ordering. It is useful as an
            // existence-plus-sample read, not as a way to pick a specific row.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by TenantCode with Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            return await query.AsNoTracking().FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<TEntity> GetFirstOrDefaultByIdAsync(long id, CancellationToken cancellationToken = default)
        {            
            // Lookup by id alone, with no tenant filter and no includes.
            return await Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get FirstOrDefault by Id --")
                .AsNoTracking()
                .FirstOrDefaultAsync(t => t.Id == id && !t.IsDeleted, cancellationToken);
        }

        public async Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default)
        {
            // An empty tenant code is rejected with ArgumentNullException, the same as null, so a
            // call without a tenant can never turn into an unfiltered read.
            if (string.IsNullOrEmpty(tenantCode))
            {
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
            }

            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            return await query.ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// Same guard as above, then one ordered page of the tenant's rows, with Id as the
        /// tie-breaker.
        /// </summary>
        public async Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
            }

            return await Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Skip, Limit, OrderBy & OrderDirection --")                
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .OrderBy(orderBy, orderDirection)
                .ThenBy(e => e.Id)
                .Skip(skip).AsNoTracking()
                .Take(limit).AsNoTracking()
                .ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// When a call passes no includes, C# picks the overload without params, because it needs
        /// no params expansion. This overload is reached only when at least one include, or an
        /// explicit array, is passed.
        /// </summary>
        public async Task<TEntity[]> GetAllForTenantCodeAsync(string tenantCode, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
            }

            return await Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Include --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// Unlike the other GetAllForTenantCodeAsync overloads, this one does not reject an empty
        /// tenant code; such a code just matches no rows unless rows with that value exist.
        /// </summary>
        public async Task<TResult[]> GetAllForTenantCodeAsync<TResult>(string tenantCode, Expression<Func<TEntity, TResult>> selector, CancellationToken cancellationToken = default)
        {            
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get All by TenantCode with Selector --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Select(selector);

            return await query.ToArrayAsync(cancellationToken);
        }

        /// <summary>
        /// Translated into an EXISTS-style query, so no rows are loaded.
        /// </summary>
        public async Task<bool> AnyAsync(string tenantCode, CancellationToken cancellationToken = default)
        {
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            return await query.AnyAsync(cancellationToken);
        }

        /// <summary>
        /// True when at least one non-deleted row of the tenant matches the predicate.
        /// </summary>
        public async Task<bool> AnyAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
        {
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name} Any by TenantCode With Predicate --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Where(predicate);

                return await query.AnyAsync(cancellationToken);
        }

        /// <summary>
        /// Counts only non-deleted rows of the tenant.
        /// </summary>
        public async Task<int> CountAsync(string tenantCode, CancellationToken cancellationToken = default)
        {
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            return await query.CountAsync(cancellationToken);            
        }

        /// <summary>
        /// Counts the tenant's non-deleted rows that also match the predicate.
        /// </summary>
        public async Task<int> CountAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)       
        {
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Count by TenantCode With Predicate --")
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Where(predicate);

            return await query.CountAsync(cancellationToken);            
        }

        /// <summary>
        /// Soft delete of an entity the caller already holds. IsDeleted and DeletedDateTime are set
        /// on the caller's object before saving, so after a failure that object still shows them
        /// even though nothing was stored.
        /// </summary>
        public async Task<bool> RemoveAsync(TEntity entity, CancellationToken cancellationToken = default)
        {
            if (entity is null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            entity.IsDeleted = true;
            entity.DeletedDateTime = DateTime.UtcNow;

            try
            {
                // Update attaches the entity as Modified, so every mapped column is written, not
                // only the two delete fields.
                Context.Update(entity);
                await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                // Returns true once the save completes, whatever row count it reports.
                return true;
            }
            catch (DbUpdateException ex)
            {
                // Rollback the state of the entity since it failed to save
                DetachAfterFailedSave(new[] { entity });

                // Only DbUpdateException is caught here; other exceptions reach the caller. This
                // failure is logged at Information level.
                _logger.LogInformation(ex, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'", entity.Id, entity.TenantCode);
                return false;
            }
        }

        /// <summary>
        /// Soft delete by tenant and id. The row is first read without tracking, then attached by
        /// Update, so the save writes the whole row.
        /// </summary>
        public async Task<bool> RemoveAsync(string tenantCode, long id, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");

            var entity = await Context.Set<TEntity>().AsNoTracking().FirstOrDefaultAsync(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted).ConfigureAwait(false);
            if (entity is null)
            {
                _logger.LogWarning("Entity not found with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
                // A missing row, or one already soft-deleted, gives false and a warning, with no
                // save attempted.
                return false;
            }

            entity.IsDeleted = true;
            entity.DeletedDateTime = DateTime.UtcNow;

            try
            {
                Context.Update(entity);
                var changed = await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                // True only when the save reports at least one changed row.
                return changed > 0;
            }
            catch (DbUpdateException ex)
            {
                // Rollback the state of the entity since it failed to save
                DetachAfterFailedSave(new[] { entity });

                _logger.LogError(ex, "Failed to delete entity with Id '{entityId}' and Tenant Code '{tenantCode}'", id, tenantCode);
                return false;
            }
        }

        /// <summary>
        /// Rows that are missing, belong to another tenant, or are already soft-deleted are skipped
        /// silently, so the returned count can be smaller than ids.Length.
        /// </summary>
        public async Task<int> RemoveRangeAsync(string tenantCode, long[] ids, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                throw new ArgumentNullException(nameof(tenantCode), "Tenant code is required");
            }

            var entities = await Context.Set<TEntity>()
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && ids.Contains(p.Id) && !p.IsDeleted)
                .ToListAsync(cancellationToken);

            // With no matching rows, no save is attempted and 0 is returned.
            if (!entities.Any())
            {
                return 0;
            }

            // One timestamp is taken for the whole batch, so all the rows get the same
            // DeletedDateTime.
            var deletedTime = DateTime.UtcNow;
            foreach (var entity in entities)
            {
                entity.IsDeleted = true;
                entity.DeletedDateTime = deletedTime;
            }

            try
            {
                Context.UpdateRange(entities);
                // Returns the row count from the save. On a DbUpdateException the batch is
                // detached and 0 is returned.
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (DbUpdateException ex)
            {
                // Detach state tracking for the entities that failed to save
                DetachAfterFailedSave(entities);

                _logger.LogError(ex, "Failed to soft delete entities of type '{entityType}' for tenant '{tenantCode}'", typeof(TEntity).Name, tenantCode);
                return 0;
            }
        }        

        /// <summary>
        /// Update attaches the entity as Modified and writes all of its columns. Any exception is
        /// caught, so a failure returns null and the entity is detached.
        /// </summary>
        public async Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
        {
            if (entity is null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            try
            {                
                var entry = Context.Update(entity);
                await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                return entry.Entity;
            }
            catch(Exception ex)
            {
                // Rollback the state of the entity since it failed to save
                DetachAfterFailedSave(new[] { entity });

                _logger.LogError(ex, "Failed to update entity with Id '{entityId}' and Tenant Code '{tenantCode}'", entity.Id, entity.TenantCode);
            }

            return default;
        }

        /// <summary>
        /// An empty array logs a warning and returns 0 without touching the context.
        /// </summary>
        public async Task<int> UpdateRangeAsync(TEntity[] entities, CancellationToken cancellationToken = default)
        {
            if (entities.Length == 0)
            {
                _logger.LogWarning("No entities to update. Entities are required, but found empty.");
                return 0;
            }

            try
            {
                Context.UpdateRange(entities);
                // All entities are marked Modified and saved in one SaveChangesAsync call. On any
                // exception they are all detached and the method falls through to return 0.
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (DbUpdateException dbEx)
            {
                // Rollback state since bulk saving failed
                DetachAfterFailedSave(entities);

                _logger.LogError(dbEx, "Database exception occured with updating entities");
            }
            catch (Exception ex) 
            {
                DetachAfterFailedSave(entities);

                _logger.LogError(ex, "Exception occured with updating entities");
            }

            return 0;
        }

        #region Additional methods
        /// <summary>
        /// Writes only the columns named by the property expressions. For example, passing e =&gt;
        /// e.ModifiedDate marks just that property as modified, so an untracked entity gets an
        /// UPDATE of that column only.
        /// </summary>
        public async Task<TEntity> UpdatePartialAsync(TEntity entity, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[] properties)
        {
            // Synchronous begin, unless the context already has an open transaction, for example
            // inside RunInTransactionAsync.
            var transaction = Context.Database.CurrentTransaction is null ? Context.Database.BeginTransaction() : null;

            // The transaction variable is null when an outer transaction is already open. The
            // Commit, Rollback and Dispose calls below are null-conditional, so only a transaction
            // opened here is finished here.
            try
            {
                // Declared outside the inner try so that the return after it can read the entry.
                EntityEntry<TEntity> entry = null;
                try
                {
                    // Context.Entry does not attach a detached entity; it reports its current
                    // state.
                    entry = Context.Entry(entity);

                    // A detached entity is attached as Unchanged, so only the properties marked
                    // below become part of the UPDATE.
                    if (entry.State == EntityState.Detached)
                    {
                        // Clearing the tracker drops every entity the shared context is tracking,
                        // including any unsaved changes, so attaching this entity cannot clash
                        // with another tracked instance that has the same key.
                        Context.ChangeTracker.Clear();
                        entry = Context.Attach(entity);
                    }

                    foreach (var property in properties)
                    {
                        // If the entity was already tracked, this adds to its existing
                        // modifications, so other properties changed earlier are saved as well.
                        entry.Property(property).IsModified = true;
                    }

                    await Context.SaveChangesAsync().ConfigureAwait(false);

                    // Commits only a transaction that this method began. Inside an outer
                    // transaction, the commit is left to its owner.
                    transaction?.Commit();
                }
                catch (Exception ex)
                {
                    // On failure the transaction is rolled back, the entity is detached and the
                    // exception is not rethrown. The caller gets null as the result.
                    _logger.LogError(ex, $"Partial Update failed for entity id: {entity.Id}");

                    // Rolls back only the transaction this method owns. The entity is then
                    // detached so the shared tracker does not keep the failed change.
                    transaction?.Rollback();
                    DetachAfterFailedSave(new[] { entity });
                    return default;
                }
                // On success this is the tracked entity instance.
                return entry?.Entity;
            }
            finally
            {
                // Disposing the owned transaction in finally runs on both the success and the
                // failure path.
                transaction?.Dispose();
            }
        }

        #endregion
        /// <summary>
        /// Runs two queries: a count over the full filtered set, then one ordered page. For
        /// example, with 45 matching rows, skip 40 and limit 10 returns 5 items and a TotalCount of
        /// 45.
        /// </summary>
        public async Task<(TEntity[] Items, int TotalCount)> GetPagedAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, int skip, int limit, string orderBy, string orderDirection, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            var baseQuery = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get Paged --")
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            // A null predicate means the count and the page cover all of the tenant's non-deleted
            // rows.
            if (predicate != null)
            {
                baseQuery = baseQuery.Where(predicate);
            }

            var totalCount = await baseQuery.CountAsync(cancellationToken).ConfigureAwait(false);

            // With no matches, the second query is skipped and an empty array with a count of 0 is
            // returned.
            if (totalCount == 0)
            {
                return (Array.Empty<TEntity>(), 0);
            }

            var query = baseQuery
                .OrderBy(orderBy, orderDirection);

            // Id breaks ties so that pages are stable. AsNoTracking is applied here, and it has no
            // effect on the count query above.
            var entities = await query
                .ThenBy(e => e.Id)
                .Skip(skip)
                .Take(limit)
                .ResolveIncludes(includes)
                .AsNoTracking()
                .ToArrayAsync(cancellationToken).ConfigureAwait(false);

            return (entities, totalCount);
        }

        /// <summary>
        /// Inserts or updates by Id within tenantCode. As in AddAsync, the tenant code is filled in
        /// only when the entity lacks one.
        /// </summary>
        public async Task<TEntity> UpsertAsync(string tenantCode, TEntity entity, CancellationToken cancellationToken = default)
        {
            if (entity is null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (string.IsNullOrEmpty(entity.TenantCode))
            {
                entity.TenantCode = tenantCode;
            }

            TEntity existing = null;
            try
            {
                // This lookup is tracked and does not check IsDeleted, so a soft-deleted row with
                // the same Id and tenant is updated rather than a new row being inserted.
                existing = await Context.Set<TEntity>()
                    .FirstOrDefaultAsync(e => e.Id == entity.Id && e.TenantCode == tenantCode, cancellationToken)
                    .ConfigureAwait(false);

                if (existing is null)
                {
                    Context.Add(entity);
                }
                else
                {
                    // SetValues copies the incoming entity's scalar property values onto the
                    // tracked row, and only changed values are saved. Navigation properties are
                    // not copied.
                    Context.Entry(existing).CurrentValues.SetValues(entity);
                }

                await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                // The passed-in entity is returned, not the tracked existing instance.
                return entity;
            }
            catch (Exception ex)
            {
                // Rollback the state of the entity since it failed to save
                DetachAfterFailedSave(new[] { entity, existing });

                _logger.LogError(ex, "Failed to upsert entity of type '{entityType}' with Id '{entityId}'", typeof(TEntity).Name, entity.Id);
                return default;
            }
        }

        /// <summary>
        /// Unlike RemoveRangeAsync, the rows are loaded with tracking here. The predicate can be
        /// any condition EF can translate to SQL.
        /// </summary>
        public async Task<int> SoftDeleteWhereAsync(string tenantCode, Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken = default)
        {
            var entities = await Context.Set<TEntity>()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
                .Where(predicate)
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            // When nothing matches, no save is attempted and 0 is returned.
            if (!entities.Any())
            {
                return 0;
            }

            // One timestamp is used for the whole batch.
            var deletedTime = DateTime.UtcNow;
            foreach (var entity in entities)
            {
                entity.IsDeleted = true;
                entity.DeletedDateTime = deletedTime;
            }

            try
            {
                Context.UpdateRange(entities);
                // Returns the row count from the save. Every loaded entity is detached if the save
                // throws a DbUpdateException.
                return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (DbUpdateException ex)
            {
                // Detach state tracking for the entities that failed to save
                DetachAfterFailedSave(entities);

                _logger.LogError(ex, "Failed to soft delete entities of type '{entityType}' for tenant '{tenantCode}'", typeof(TEntity).Name, tenantCode);
                return 0;
            }
        }

        public async Task<TEntity[]> GetModifiedAfterAsync(string tenantCode, DateTime modifiedAfterUtc, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {            
            // The comparison is strictly greater than, so rows whose ModifiedDate equals
            // modifiedAfterUtc are not returned. Results come back in ascending ModifiedDate
            // order.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get Modified After --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted && p.ModifiedDate > modifiedAfterUtc)
                .OrderBy(p => p.ModifiedDate);

            return await query.ToArrayAsync(cancellationToken);
        }

        public async Task<bool> ExistsAsync(string tenantCode, long id, CancellationToken cancellationToken = default)
        {
            // Soft-deleted rows count as not existing.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Exists Check --")
                .AsNoTracking()
                .Where(e => e.TenantCode == tenantCode && e.Id == id && !e.IsDeleted);

            return await query.AnyAsync(cancellationToken);
        }

        public async Task<TEntity> GetLatestAsync(string tenantCode, Expression<Func<TEntity, bool>>? predicate = null, CancellationToken cancellationToken = default, params Expression<Func<TEntity, object>>[]? includes)
        {
            // The predicate is optional. When it is null, the newest non-deleted row of the tenant
            // is returned.
            var query = Context.Set<TEntity>()
                .TagWith($"-- {typeof(TEntity).Name}: Get Latest --")
                .ResolveIncludes(includes)
                .AsNoTracking()
                .Where(p => p.TenantCode == tenantCode && !p.IsDeleted);

            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            // Newest by CreatedDate. When two rows share the same CreatedDate, the order between
            // them is left to the database.
            return await query.OrderByDescending(p => p.CreatedDate).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<int> ExecuteSqlAsync(string sql, object[]? parameters, CancellationToken cancellationToken = default)
        {
            // The cast selects the ExecuteSqlRawAsync overload that takes a parameter sequence,
            // and a null array becomes an empty one. The values are sent as parameters, separately
            // from the SQL text. The result is the affected-row count reported by the database.
            return await Context.Database.ExecuteSqlRawAsync(
                sql, 
                (IEnumerable<object>)(parameters ?? Array.Empty<object>()), 
                cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<TResult[]> ExecuteSqlAsync<TResult>(string sql, object[]? parameters, CancellationToken cancellationToken = default)
        {
            // SqlQueryRaw maps each result row onto TResult. A null parameter array is replaced
            // with an empty one, as in the overload above.
            return await Context.Database
                .SqlQueryRaw<TResult>(sql, parameters ?? Array.Empty<object>())
                .ToArrayAsync(cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task RunInTransactionAsync(
            Func<CancellationToken, Task> action,
            CancellationToken cancellationToken = default)
        {
            // Opens a transaction on the shared context, so every repository call made on this
            // instance inside the action runs in it. UpdatePartialAsync sees it as the current
            // transaction and does not open its own.
            await using var transaction = await Context.Database
                .BeginTransactionAsync(cancellationToken)
                .ConfigureAwait(false);

            try
            {
                // The action gets the same token. Repository methods that catch their own failures
                // and return null, 0 or false do not throw, so the action has to check those
                // results and throw to force the rollback below.
                await action(cancellationToken).ConfigureAwait(false);
                await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch
            {
                // The rollback runs before the exception is rethrown to the caller. The await
                // using then disposes the transaction on both paths.
                await transaction.RollbackAsync(cancellationToken).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// Returns the same context that all methods here use, so work done through it shares their
        /// change tracker and transactions.
        /// </summary>
        public CyvitixDbContext GetContext()
        {
            return Context;
        }

        /// <summary>
        /// Sanitizes the input for Order By operation to ensure that only valid properties are sorted.
        /// </summary>
        /// <param name="orderBy">The property to order by.</param>
        /// <param name="orderDirection">The direction to order by ('asc' or 'desc').</param>
        /// <returns>A tuple containing the sanitized property name and normalized order direction.</returns>
        public (string orderBy, string orderDirection) SanitizeOrderBy(string orderBy, string orderDirection)
        {
            // An empty or null direction gives DESC, as does any casing of "desc". Every other
            // value, such as "asc" or "up", gives ASC.
            var normalizedOrder = string.IsNullOrEmpty(orderDirection) ||
                   orderDirection.Equals("desc", StringComparison.OrdinalIgnoreCase)
                       ? "DESC"
                       : "ASC";

            // Default to Id field for safety.            
            var defaultField = "Id".ToLowerInvariant();
            // The fallback is lowercase "id", while a matched name keeps the property's own
            // casing. For example, "createddate" gives "CreatedDate", and "unknown" gives "id".
            var normalizedOrderBy = defaultField;

            if (!string.IsNullOrEmpty(orderBy))
            {
                // Use reflection to get actual property names from TEntity type
                var entityProperties = typeof(TEntity).GetProperties();

                // Find matching property (case-insensitive)
                foreach (var prop in entityProperties)
                {
                    // The first property whose name matches ignoring case wins, and the loop stops
                    // there.
                    if (prop.Name.Equals(orderBy, StringComparison.OrdinalIgnoreCase))
                    {
                        normalizedOrderBy = prop.Name;
                        break;
                    }
                }
            }

            // The direction is always upper case, DESC or ASC.
            return (normalizedOrderBy, normalizedOrder);
        }
    }
}
