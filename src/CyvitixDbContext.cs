/*
 * Implements the EF Core context for the Postgres store. Both save paths first walk tracked added
 * and modified entries and stamp audit dates on entities that implement one of three base entity
 * interfaces, then hand off to EF to write the changes. Model building applies entity
 * configurations found in this assembly, and MigrateDb applies any pending migrations and logs
 * what it found and what is applied.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Reflection;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres;

public partial class CyvitixDbContext(DbContextOptions<CyvitixDbContext> options, ILogger<CyvitixDbContext> logger) : DbContext(options), IUnitOfWork, ServiceRegister.IModule
{
    private readonly ILogger<CyvitixDbContext> _logger = logger;

    public async override Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        // One timestamp is read before the loop so every entry stamped in the same save gets an
        // identical value.
        var now = DateTime.UtcNow;

        // Unchanged and Deleted entries are skipped, so reading or deleting an entity never moves
        // its ModifiedDate.
        var entries = ChangeTracker.Entries().Where(x => x.State == EntityState.Added || x.State == EntityState.Modified);

        foreach (var entry in entries)
        {
            // Checks run in this order and stop at the first match, so an entity implementing more
            // than one of the interfaces is stamped once; an entity implementing none is saved
            // without stamps.
            if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntity entity)
            {
                entity.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    // The ??= keeps a CreatedDate the caller set before adding: an entity added at
                    // 10:00 with CreatedDate 09:30 keeps 09:30, while one added with null gets
                    // 10:00, matching its ModifiedDate.
                    entity.CreatedDate ??= now;
                }

                _logger.LogDebug("Executing 'SaveChangesAsync' for Entity '{entity}' with State {state}", typeof(CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntity).Name, entry.State.ToString());
            }
            else if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityV2 entityV2)
            {
                entityV2.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    entityV2.CreatedDate ??= now;
                }

                _logger.LogDebug("Executing 'SaveChangesAsync' for EntityV2 '{entity}' with State {state}", typeof(CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityV2).Name, entry.State.ToString());
            }
            else if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityIdentity entityIdentity)
            {
                entityIdentity.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    entityIdentity.CreatedDate ??= now;
                }

                _logger.LogDebug("Executing 'SaveChangesAsync' for EntityIdentity '{entity}' with State {state}", typeof(CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityIdentity).Name, entry.State.ToString());
            }
        }

        return await base.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
    }

    public override int SaveChanges()
    {
        var now = DateTime.UtcNow;

        var entries = ChangeTracker.Entries().Where(x => x.State == EntityState.Added || x.State == EntityState.Modified);

        foreach (var entry in entries)
        {
            if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntity entity)
            {
                entity.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    // Unlike the async path, this assignment always overwrites CreatedDate on
                    // added entities, so the 09:30 example above would save as 10:00.
                    entity.CreatedDate = now;
                }
            }
            else if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityV2 entityV2)
            {
                entityV2.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    entityV2.CreatedDate = now;
                }
            }
            else if (entry.Entity is CYVITIX.Service.Datastore.Postgres.BaseEntities.IEntityIdentity entityIdentity)
            {
                entityIdentity.ModifiedDate = now;

                if (entry.State == EntityState.Added)
                {
                    entityIdentity.CreatedDate = now;
                }
            }
        }

        var results = base.SaveChanges();

        // After the write the tracker is emptied, so entities saved here become detached and later
        // changes to them are not saved unless they are attached again; the async override keeps
        // them tracked.
        ChangeTracker.Clear();

        return results;

    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // Runs after the base call and hands this context's assembly and the open generic
        // IEntityTypeConfiguration<> to the ApplyConfigurations extension.
        modelBuilder.ApplyConfigurations(typeof(CyvitixDbContext).Assembly, typeof(IEntityTypeConfiguration<>));
    }

    public void MigrateDb()
    {
        var pendingMigrations = Database.GetPendingMigrations().ToList();

        _logger.LogDebug("Checking for pending migrations...");

        if (!pendingMigrations.Any())
        {
            _logger.LogDebug("No pending migrations found for '{Context}'.", nameof(CyvitixDbContext));
        }
        else
        {
            _logger.LogDebug("Found {Count} pending migrations: {Migrations}", pendingMigrations.Count, string.Join(", ", pendingMigrations));
            _logger.LogDebug("Applying pending migrations...");

            // Applies every pending migration in order and records each in the history table, so
            // the query below lists them as applied.
            Database.Migrate();

            _logger.LogDebug("Migrations applied.");
        }

        var appliedMigrations = Database.GetAppliedMigrations().ToList();
        _logger.LogDebug("Currently applied migrations: {Migrations}", string.Join(", ", appliedMigrations));
    }
}
