/*
 * Checks the EF Core migrations against PostgreSQL. The schema MigrateCyvitixDbContext builds must
 * match, line for line, the one EnsureCreated builds from the model, apart from the MigrationsOnly
 * entries. The start-up migration must honour the EnableMigration setting and let its exceptions
 * escape. Rolling chosen migrations back must restore the earlier schema. SchemaOf reads a
 * database's schema through SchemaSql into a sorted list of strings, which the tests compare.
 */
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Datastore.Tests;

public class MigrationTests
{
    // Every table, column, key, index and foreign key, one line each, as PostgreSQL reports them.
    private const string SchemaSql = """
        SELECT 'column ' || c.table_name || '.' || c.column_name || ' ' || c.udt_name
               || coalesce('(' || c.character_maximum_length || ')', '') || ' ' || c.is_nullable
               || ' identity:' || c.is_identity || coalesce(' ' || c.numeric_precision || ',' || c.numeric_scale, '')
        FROM information_schema.columns c
        JOIN information_schema.tables t ON t.table_schema = c.table_schema AND t.table_name = c.table_name
        WHERE c.table_schema = 'public' AND t.table_type = 'BASE TABLE'
        UNION ALL
        SELECT 'index ' || tablename || ' ' || indexdef FROM pg_indexes WHERE schemaname = 'public'
        UNION ALL
        SELECT 'constraint ' || conrelid::regclass || ' ' || conname || ' ' || pg_get_constraintdef(oid)
        FROM pg_constraint WHERE connamespace = 'public'::regnamespace AND contype IN ('p', 'f', 'u')
        """;

    // What only the migrations make: their history table and the raw-SQL index the model has no
    // counterpart of.
    private static readonly string[] MigrationsOnly = ["__EFMigrationsHistory", "ix_user_active_periods_stale_close"];

    [Fact]
    public async Task MigrateDb_BuildsTheModelsSchemaAndFindsNothingPendingTheSecondTime()
    {
        // One host's database is built by the migrations and the other's by EnsureCreated from the
        // model; their schemas must agree.
        using var migrated = new TestHost();
        using var created = new TestHost().EnsureCreated();

        // Runs the migrations the way the host does at start-up.
        migrated.Host.MigrateCyvitixDbContext();
        await using (var scope = migrated.Scope())
        {
            var context = migrated.Get<CyvitixDbContext>(scope);
            Assert.Empty(await context.Database.GetPendingMigrationsAsync());
            Assert.NotEmpty(await context.Database.GetAppliedMigrationsAsync());
            // A second MigrateDb on the up-to-date database must leave nothing pending.
            context.MigrateDb();
            Assert.Empty(await context.Database.GetPendingMigrationsAsync());
            // The view comes only from the migrations. Querying it shows it exists and runs; the
            // count is discarded.
            await context.Database.ExecuteSqlRawAsync("SELECT count(*) FROM v_call_facts");
        }

        var expected = await SchemaOf(created.ConnectionString);
        // Drops lines naming the history table or the raw-SQL index, which EnsureCreated never
        // makes.
        var actual = (await SchemaOf(migrated.ConnectionString))
            .Where(line => !MigrationsOnly.Any(line.Contains))
            .ToList();
        // Differences are taken both ways, so a line on only one side makes the assert fail, and
        // the message lists each such line.
        var missing = expected.Except(actual).ToList();
        var extra = actual.Except(expected).ToList();
        Assert.True(missing.Count + extra.Count == 0,
            "Missing after MigrateDb:\n" + string.Join("\n", missing) + "\nOnly after MigrateDb:\n" + string.Join("\n", extra));
    }

    [Fact]
    public void MigrateCyvitixDbContext_SkipsTheDatabaseUnlessEnableMigrationIsExactlyTrue_AndStopsTheStartWhenMigrationFails()
    {
        // The value is the lowercase "true", which the test expects not to enable migration.
        using var host = new TestHost(settings => settings["ConnectionStrings:EnableMigration"] = "true");

        host.Host.MigrateCyvitixDbContext();

        using var scope = host.Host.Services.CreateScope();
        // The database was never created, so the migration step was skipped.
        Assert.False(host.Get<CyvitixDbContext>(scope).Database.CanConnect());

        // Tables made without the migrations' history: the first migration cannot create them again.
        using var created = new TestHost().EnsureCreated();
        Assert.ThrowsAny<Exception>(() => created.Host.MigrateCyvitixDbContext());
    }

    [Theory]
    [InlineData("20231123073218_analytical-models", "20231124125205_analytic-bookmark-remove")]
    [InlineData("20260807120000_AddUserFeaturesAndVoipDetails", "20260813200000_DropLegacyTenantCatalogJsonAndUnusedClientFields")]
    public async Task RollingAMigrationBack_RestoresTheSchemaOfTheStepBefore(string before, string migration)
    {
        using var host = new TestHost();
        await using var scope = host.Scope();
        var migrator = host.Get<CyvitixDbContext>(scope).GetService<IMigrator>();

        // Migrates to the step before, records that schema, applies the migration under test, then
        // rolls back to the earlier step.
        await migrator.MigrateAsync(before);
        var expected = await SchemaOf(host.ConnectionString);
        await migrator.MigrateAsync(migration);
        await migrator.MigrateAsync(before);

        Assert.Equal(expected, await SchemaOf(host.ConnectionString));
    }

    private static async Task<List<string>> SchemaOf(string connectionString)
    {
        var lines = new List<string>();
        await using var connection = new NpgsqlConnection(connectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(SchemaSql, connection);
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync()) lines.Add(reader.GetString(0));
        // Sorting with the ordinal comparer removes any dependence on the order the query returns
        // rows, so two lists compare by content.
        lines.Sort(StringComparer.Ordinal);
        return lines;
    }
}
