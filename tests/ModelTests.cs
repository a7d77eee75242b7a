using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;

namespace Datastore.Tests;

/// <summary>
/// Runs against one PostgreSQL database whose schema DatabaseFixture builds from the EF model,
/// shared by every test in this class, so rows saved by one test stay visible to the others. That
/// is why each test looks rows up by the Id of the entity it saved and never counts a table. The
/// checks cover two things: every DbSet has a matching table, and the context stamps CreatedDate
/// and ModifiedDate differently on SaveChangesAsync and on SaveChanges.
/// </summary>
public class ModelTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;

    /// <summary>
    /// xUnit creates the fixture once per class and passes the same instance to each test instance.
    /// </summary>
    public ModelTests(DatabaseFixture database) => _host = database.Host;

    [Fact]
    public async Task EnsureCreated_CreatesATableForEveryDbSet()
    {
        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);

        var tables = new List<string>();
        // Table names come from information_schema over a raw Npgsql connection rather than from
        // EF, so the test sees what really exists in the database.
        await using (var connection = new NpgsqlConnection(_host.ConnectionString))
        {
            await connection.OpenAsync();
            await using var command = new NpgsqlCommand("SELECT table_name FROM information_schema.tables WHERE table_schema = 'public'", connection);
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync()) tables.Add(reader.GetString(0));
        }

        // Only public DbSet<T> properties are found by this reflection, so an entity type
        // reachable only through navigations is not checked.
        var dbSetTypes = typeof(CyvitixDbContext).GetProperties()
            .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
            .Select(p => p.PropertyType.GenericTypeArguments[0]);
        foreach (var type in dbSetTypes)
        {
            // The table name comes from the model's mapping, not the CLR name, and Assert.Contains
            // compares the strings exactly.
            var table = context.Model.FindEntityType(type)!.GetTableName();
            Assert.Contains(table, tables);
        }
    }

    [Fact]
    public async Task SaveChangesAsync_StampsDatesAndKeepsACallerCreatedDate()
    {
        var imported = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var account = new Account { TenantCode = "t1", Name = "Acme", CreatedDate = imported };
        // Party and group start with a null CreatedDate, so the save has to fill it in.
        var party = new Party { TenantCode = "t1", DisplayName = "Jo", CreatedDate = null };
        var group = new BookmarkRuleGroup { TenantCode = "t1", Name = "Group", CreatedDate = null };

        // A separate scope per phase makes the reads below load rows from the database instead of
        // returning the instances the first context still tracks.
        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            context.AddRange(account, party, group);
            await context.SaveChangesAsync();
        }

        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            var savedAccount = await context.Accounts.SingleAsync(a => a.Id == account.Id);
            // On SaveChangesAsync, a CreatedDate the caller already set is expected to reach the
            // database unchanged.
            Assert.Equal(imported, savedAccount.CreatedDate);
            Assert.NotNull(savedAccount.ModifiedDate);
            var savedParty = await context.Parties.SingleAsync(p => p.Id == party.Id);
            Assert.NotNull(savedParty.CreatedDate);
            // Equal dates show that created and modified are stamped from a single value on
            // insert.
            Assert.Equal(savedParty.CreatedDate, savedParty.ModifiedDate);
            var savedGroup = await context.BookmarkRuleGroups.SingleAsync(g => g.Id == group.Id);
            Assert.NotNull(savedGroup.CreatedDate);
            Assert.NotNull(savedGroup.ModifiedDate);
        }
    }

    [Fact]
    public async Task SaveChanges_OverwritesCreatedDateAndClearsTheTracker()
    {
        var imported = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        var account = new Account { TenantCode = "t1", Name = "Sync", CreatedDate = imported };

        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);
        context.Add(account);
        context.SaveChanges();

        // Unlike the async path, synchronous SaveChanges is expected to leave the change tracker
        // empty.
        Assert.Empty(context.ChangeTracker.Entries());
        Assert.NotEqual(imported, account.CreatedDate);
        var saved = await context.Accounts.AsNoTracking().SingleAsync(a => a.Id == account.Id);
        // The stored date is compared to the 2020 import date; a gap of more than one day shows it
        // was replaced by the time of the save.
        Assert.True((saved.CreatedDate!.Value - imported).TotalDays > 1);
    }
}
