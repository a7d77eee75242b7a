/*
 * Performs bulk and single-entity writes through the shared Context and logs through _logger. Soft
 * delete and bulk update load the matching non-deleted rows, change them in memory and save once.
 * The partial update flags only the chosen properties as modified, inside a transaction. The
 * upsert either adds the entity or copies its values onto a row with the same Id and tenant. Save
 * failures of the caught exception types are logged and returned as 0 or null, so a caller cannot
 * tell a failure from an empty match.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Repositories;

using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

/// <summary>
/// Repository implementation with tenant-aware CRUD operations
/// </summary>
public partial class EntityRepository<TEntity> : IEntityRepository<TEntity> where TEntity : Entity, IEntity
{
    public async Task<int> BulkSoftDeleteEntitiesAsync(
        Expression<Func<TEntity, bool>> predicate,
        string tenantCode,
        CancellationToken cancellationToken = default)
    {
        // The tenant and not-deleted filters are applied before the caller's predicate, so rows
        // that are already deleted are never touched again, and every match is loaded into memory.
        var entitiesToDelete = await Context.Set<TEntity>()
            .Where(p => p.TenantCode == tenantCode && !p.IsDeleted)
            .Where(predicate)
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        if (!entitiesToDelete.Any())
        {
            return 0;
        }

        // One timestamp is shared, so all rows deleted in one call carry the same DeletedDateTime.
        var deletedAt = DateTime.UtcNow;

        foreach (var entity in entitiesToDelete)
        {
            entity.IsDeleted = true;
            entity.DeletedDateTime = deletedAt;
        }

        try
        {
            Context.UpdateRange(entitiesToDelete);
            // The count comes from SaveChangesAsync, so it includes any other pending changes in
            // the context, not only these rows.
            return await Context.SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
        }
        catch (DbUpdateException dbEx)
        {
            _logger.LogError(
                dbEx,
                "Failed to soft delete entities of type '{entityType}' for tenant '{tenantCode}'",
                typeof(TEntity).Name,
                tenantCode);
            return 0;
        }
    }

    public async Task<int> BulkUpdateEntitiesAsync(
        Expression<Func<TEntity, bool>> predicate,
        Action<TEntity> updateAction,
        CancellationToken cancellationToken = default)
    {
        // Unlike the soft delete, no tenant filter is applied here, so the predicate alone decides
        // which tenants' rows change.
        var entities = await Context.Set<TEntity>()
            .Where(p => p.IsDeleted == false)
            .Where(predicate)
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        if (!entities.Any())
        {
            return 0;
        }

        foreach (var entity in entities)
        {
            // The action runs outside the try block, so an exception it throws reaches the caller
            // and is not logged here.
            updateAction(entity);
        }

        try
        {
            Context.UpdateRange(entities);
            return await Context.SaveChangesAsync(cancellationToken)
                .ConfigureAwait(false);
        }
        catch (DbUpdateException dbEx)
        {
            _logger.LogError(
                dbEx,
                "Failed to bulk update entities of type '{entityType}'",
                typeof(TEntity).Name);
            return 0;
        }
    }

    public async Task<TEntity> UpdatePartialAsync(
        TEntity entity,
        CancellationToken cancellationToken,
        params Expression<Func<TEntity, object>>[] properties)
    {
        using var transaction = Context.Database.BeginTransaction();
        EntityEntry<TEntity> entry = null!;
        try
        {
            entry = Context.Entry(entity);
            // A detached entity is attached only after the tracker is cleared, so another tracked
            // instance with the same key cannot conflict; clearing also discards every other
            // pending change in the context.
            if (entry.State == EntityState.Detached)
            {
                Context.ChangeTracker.Clear();
                // Attach marks the entity Unchanged, so only the properties flagged below are
                // written.
                entry = Context.Attach(entity);
            }

            foreach (var property in properties)
            {
                entry.Property(property).IsModified = true;
            }

            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            transaction.Commit();
        }
        catch (Exception ex)
        {
            // On failure the entity is detached, so its modified flags do not reach a later save,
            // and null is returned.
            _logger.LogError(ex, "Partial Update failed for entity id:  " + entity.Id);
            transaction.Rollback();
            Context.Entry(entity).State = EntityState.Detached;
            return null;
        }

        return entry.Entity;
    }

    public async Task<int> UpdateEntitiesAsync(TEntity[] entities, CancellationToken cancellationToken)
    {
        if (!entities.Any())
        {
            _logger.LogWarning("No entities to update. Entities are required, but found empty.");
            return 0;
        }

        try
        {
            // UpdateRange marks every property as modified, so each column is written, unlike
            // UpdatePartialAsync.
            Context.UpdateRange(entities);
            return await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        }
        catch (DbUpdateException ex)
        {
            _logger.LogError(ex, "Database exception occured with updating entities");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception occured with updating entities");
        }

        return 0;
    }

    /// <summary>
    /// Inserts a new entity or updates an existing entity (upsert) based on ID
    /// </summary>
    public async Task<TEntity?> UpsertEntityAsync(TEntity entity, string tenantCode, CancellationToken cancellationToken)
    {
        if (entity == null)
        {
            throw new ArgumentNullException(nameof(entity));
        }

        // Only an empty TenantCode is filled in; a different non-empty code is kept, while the
        // lookup below still uses the tenantCode argument.
        if (string.IsNullOrEmpty(entity.TenantCode))
        {
            entity.TenantCode = tenantCode;
        }

        TEntity? existingEntity = null;
        try
        {
            // The match needs both Id and tenant, so a row with the same Id under another tenant
            // is not found, and an Add is attempted instead.
            existingEntity = await Context.Set<TEntity>()
                .FirstOrDefaultAsync(e => e.Id == entity.Id && e.TenantCode == tenantCode, cancellationToken)
                .ConfigureAwait(false);

            if (existingEntity == null)
            {
                Context.Add(entity);
            }
            else
            {
                // SetValues copies the incoming values onto the tracked row, and the caller's
                // entity stays untracked; the method returns that caller's object, not the tracked
                // row.
                Context.Entry(existingEntity).CurrentValues.SetValues(entity);
            }

            await Context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            return entity;
        }
        catch (Exception ex)
        {
            // Both the added entity and the tracked existing row are detached, so a later save
            // does not write the rejected values.
            Context.Entry(entity).State = EntityState.Detached;
            if (existingEntity != null)
                Context.Entry(existingEntity).State = EntityState.Detached;
            _logger.LogError(
                ex,
                "Failed to upsert entity of type '{entityType}' with Id '{entityId}'",
                typeof(TEntity).Name,
                entity.Id);
            return null;
        }
    }

}
