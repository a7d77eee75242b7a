/*
 * Tests the three repository kinds against one shared database: IEntityRepository over Account,
 * IEntityV2Repository over Party and IEntityIdentityRepository over CallEngagementJob. Judging by
 * the ids the tests pass, their keys are a string, a Guid and a long. Most calls go through Run,
 * which opens a scope per call, so each call reads what earlier calls committed rather than
 * entities a context still tracks. Fresh tenant codes from Tenant keep per-tenant counts and pages
 * to the test's own rows. The tests cover tenant isolation, partial updates, upserts, paging, raw
 * SQL, soft deletion, time filters, cross-tenant queries, schema names and transactions.
 */
using CYVITIX.Service.Base.Exceptions;
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Datastore.Tests;

public class RepositoryTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;

    /// <summary>
    /// DatabaseFixture is shared by the class; tests stay apart through their tenant codes.
    /// </summary>
    public RepositoryTests(DatabaseFixture database) => _host = database.Host;

    /// <summary>
    /// "t" plus 10 hex digits of a new Guid, an 11-character code unique to each call.
    /// </summary>
    private static string Tenant() => "t" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>Runs one call on a repository resolved in a scope of its own, as one request would.</summary>
    private async Task<T> Run<TRepository, T>(Func<TRepository, Task<T>> call)
    {
        // The scope, and the repository's context with it, is disposed when the call finishes, so
        // nothing tracked carries into the next call.
        await using var scope = _host.Scope();
        return await call(_host.Get<TRepository>(scope));
    }

    /// <summary>
    /// These helpers fix the repository type, so the lambdas' parameter types and T can be
    /// inferred.
    /// </summary>
    private Task<T> Accounts<T>(Func<IEntityRepository<Account>, Task<T>> call) => Run(call);
    private Task<T> Parties<T>(Func<IEntityV2Repository<Party>, Task<T>> call) => Run(call);
    private Task<T> Jobs<T>(Func<IEntityIdentityRepository<CallEngagementJob>, Task<T>> call) => Run(call);

    /// <summary>
    /// Each job gets a new CallId. Status is free text, which the paging test uses as its sort key.
    /// </summary>
    private static CallEngagementJob Job(string status) => new() { CallId = Guid.NewGuid(), CallRecordId = "cr", Status = status };

    [Fact]
    public async Task EntityRepository_AddGetUpdateRemove_StayWithinTheTenant()
    {
        string t1 = Tenant(), t2 = Tenant();
        // AddAsync stamps the tenant code it is given onto the entity it returns.
        var added = await Accounts(r => r.AddAsync(t1, new Account { Name = "Acme" }));
        Assert.Equal(t1, added.TenantCode);
        // The same id under another tenant reads as null, and that tenant's list is empty.
        Assert.Null(await Accounts(r => r.GetAsync(t2, added.Id)));
        Assert.Empty(await Accounts(r => r.GetAllForTenantCodeAsync(t2)));

        var read = await Accounts(r => r.GetAsync(t1, added.Id));
        read.Name = "Acme 2";
        // read came from an earlier, now disposed scope, and UpdateAsync writes all of it in a new
        // one.
        await Accounts(r => r.UpdateAsync(read));
        read.Phone = "123";
        read.Name = "not written";
        // Only Phone is listed, so the Name set just before is not written; the read below gets
        // "Acme 2" and "123".
        await Accounts(r => r.UpdatePartialAsync(read, CancellationToken.None, a => a.Phone));
        var updated = await Accounts(r => r.GetAsync(t1, added.Id));
        Assert.Equal(("Acme 2", "123"), (updated.Name, updated.Phone));

        // Removal under the wrong tenant returns false and leaves the row; under its own tenant it
        // returns true.
        Assert.False(await Accounts(r => r.RemoveAsync(t2, added.Id)));
        Assert.True(await Accounts(r => r.RemoveAsync(t1, added.Id)));
        Assert.Null(await Accounts(r => r.GetAsync(t1, added.Id)));
        // CountAsync counts only this tenant, which is empty once the account is gone.
        Assert.Equal(0, await Accounts(r => r.CountAsync(t1)));
    }

    [Fact]
    public async Task EntityV2Repository_AddGetUpdateRemove_StayWithinTheTenant()
    {
        string t1 = Tenant(), t2 = Tenant();
        var added = await Parties(r => r.AddAsync(t1, new Party { DisplayName = "Jo" }));
        // The V2 repository takes an array of ids; under another tenant it finds none.
        Assert.Empty(await Parties(r => r.GetAsync(t2, new[] { added.Id })));
        Assert.Single(await Parties(r => r.GetAsync(t1, new[] { added.Id })));

        added.DisplayName = "Jo 2";
        await Parties(r => r.UpdateAsync(added));
        Assert.Equal("Jo 2", (await Parties(r => r.GetAsync(t1, added.Id))).DisplayName);

        Assert.False(await Parties(r => r.RemoveAsync(t2, added.Id)));
        Assert.True(await Parties(r => r.RemoveAsync(t1, added.Id)));
        // GetAsync with ids alone, without a tenant, also finds nothing, so the row is gone rather
        // than hidden by tenant.
        Assert.Empty(await Parties(r => r.GetAsync(new[] { added.Id })));
    }

    [Fact]
    public async Task EntityIdentityRepository_AddGetUpdateRemove_StayWithinTheTenant()
    {
        string t1 = Tenant(), t2 = Tenant();
        // Identity jobs go through the same add, read, update and remove steps as the two tests
        // above.
        var added = await Jobs(r => r.AddAsync(t1, Job("waiting")));
        Assert.Empty(await Jobs(r => r.GetAsync(t2, new[] { added.Id })));
        Assert.Single(await Jobs(r => r.GetAsync(t1, new[] { added.Id })));

        added.Status = "scored";
        await Jobs(r => r.UpdateAsync(added));
        Assert.Equal("scored", (await Jobs(r => r.GetAsync(t1, added.Id))).Status);

        Assert.False(await Jobs(r => r.RemoveAsync(t2, added.Id)));
        Assert.True(await Jobs(r => r.RemoveAsync(t1, added.Id)));
        Assert.Empty(await Jobs(r => r.GetAsync(new[] { added.Id })));
    }

    [Fact]
    public async Task FailedPartialUpdatesAndUpserts_ReturnNullAndLeaveNothingForTheNextSave_PartialUpdatesJoinATransaction()
    {
        string t = Tenant();
        var elsewhere = await Accounts(r => r.AddAsync(Tenant(), new Account { Name = "another tenant's" }));
        var party = await Parties(r => r.AddAsync(t, new Party { DisplayName = "Jo" }));
        var job = await Jobs(r => r.AddAsync(t, Job("waiting")));
        var neverSaved = Job("never saved");
        // No row has this id, so a partial update of it finds nothing to change.
        neverSaved.Id = long.MaxValue;

        await using (var scope = _host.Scope())
        {
            var accounts = _host.Get<IEntityRepository<Account>>(scope);
            // An account with no saved id cannot be partially updated. The add right after, in the
            // same scope, must still succeed, so the null result left nothing pending.
            Assert.Null(await accounts.UpdatePartialAsync(new Account { TenantCode = t, Phone = "1" }, default, a => a.Phone));
            Assert.NotNull(await accounts.AddAsync(t, new Account { Name = "next" }));
            // The id belongs to another tenant's account, so the upsert returns null instead of
            // touching that row.
            Assert.Null(await accounts.UpsertAsync(t, new Account { Id = elsewhere.Id }));
            Assert.NotNull(await accounts.AddAsync(t, new Account { Name = "next" }));
        }
        await using (var scope = _host.Scope())
        {
            var parties = _host.Get<IEntityV2Repository<Party>>(scope);
            Assert.Null(await parties.UpdatePartialAsync(new Party { TenantCode = t }, default, p => p.DisplayName));
            Assert.NotNull(await parties.AddAsync(t, new Party { DisplayName = "next" }));
            // A 256-character display name makes this upsert return null; the add after it shows
            // the context was left able to save.
            Assert.Null(await parties.UpsertAsync(t, new Party { Id = party.Id, DisplayName = new string('x', 256) }));
            Assert.NotNull(await parties.AddAsync(t, new Party { DisplayName = "next" }));
            party.DisplayName = "Jo 2";
            // A partial update can run inside RunInTransactionAsync, taking its cancellation
            // token. The values are read back at the end.
            await parties.RunInTransactionAsync(ct => parties.UpdatePartialAsync(party, ct, p => p.DisplayName));
        }
        await using (var scope = _host.Scope())
        {
            var jobs = _host.Get<IEntityIdentityRepository<CallEngagementJob>>(scope);
            // The never-saved job returns null, and the next add in this scope still succeeds.
            Assert.Null(await jobs.UpdatePartialAsync(neverSaved, default, j => j.Status));
            Assert.NotNull(await jobs.AddAsync(t, Job("next")));
            job.Status = "scored";
            await jobs.RunInTransactionAsync(ct => jobs.UpdatePartialAsync(job, ct, j => j.Status));
        }

        // These reads run in fresh scopes, so they show the transactions committed.
        Assert.Equal("Jo 2", (await Parties(r => r.GetAsync(t, party.Id))).DisplayName);
        Assert.Equal("scored", (await Jobs(r => r.GetAsync(t, job.Id))).Status);
    }

    [Fact]
    public async Task GetPagedAsync_SortsBySanitizedColumn_FallsBackOnUnknown_AndCountsAll()
    {
        string t = Tenant(), other = Tenant();
        // The action passed to AddRangeAsync sets each account's tenant code.
        await Accounts(r => r.AddRangeAsync(t, new[] { new Account { Name = "b" }, new Account { Name = "a" }, new Account { Name = "c" } },
            a => a.TenantCode = t));
        // Another tenant's "0" would sort first by name, so its absence from the pages below shows
        // the tenant filter applies.
        await Accounts(r => r.AddAsync(other, new Account { Name = "0" }));
        await Parties(r => r.AddRangeAsync(t, new[] { new Party { DisplayName = "b", TenantCode = t }, new Party { DisplayName = "a", TenantCode = t }, new Party { DisplayName = "c", TenantCode = t } }));
        await Jobs(r => r.AddRangeAsync(t, new[] { Job("b"), Job("a"), Job("c") }, j => j.TenantCode = t));

        // The column is matched regardless of case and returned as the property name "Name", and
        // the direction is upper-cased.
        var (byName, dir) = await Accounts(r => Task.FromResult(r.SanitizeOrderBy("NAME", "asc")));
        Assert.Equal(("Name", "ASC"), (byName, dir));
        // Offset 0 and limit 2 over the three rows sorted by name gives a and b. TotalCount counts
        // all three, not just the page.
        var accounts = await Accounts(r => r.GetPagedAsync(t, a => true, 0, 2, byName, dir));
        Assert.Equal(new[] { "a", "b" }, accounts.Items.Select(a => a.Name));
        Assert.Equal(3, accounts.TotalCount);
        // The projecting overload returns only names; an offset of 2 leaves c.
        var names = await Accounts(r => r.GetPagedAsync(t, a => true, a => a.Name, 2, 10, byName, dir));
        Assert.Equal(new[] { "c" }, names.Items);
        Assert.Equal(3, names.TotalCount);
        // The cast reaches a generic overload on the class, called with named arguments for order
        // and limit.
        var entities = await Accounts(r => ((EntityRepository<Account>)r).GetPagedAsync<Account>(t, orderBy: byName, limit: 2));
        Assert.Equal(new[] { "a", "b" }, entities.Items.Select(a => a.Name));

        // The lower-case "displayname" is accepted, and the descending sort gives c, b.
        var parties = await Parties(r => { var (o, d) = r.SanitizeOrderBy("displayname", "desc"); return r.GetPagedAsync(t, p => true, 0, 2, o, d); });
        Assert.Equal(new[] { "c", "b" }, parties.Items.Select(p => p.DisplayName));
        Assert.Equal(3, parties.TotalCount);
        // Skipping one job of the three sorted by status (a, b, c) leaves b and c.
        var jobs = await Jobs(r => { var (o, d) = r.SanitizeOrderBy("status", "asc"); return r.GetPagedAsync(t, j => true, 1, 5, o, d); });
        Assert.Equal(new[] { "b", "c" }, jobs.Items.Select(j => j.Status));
        Assert.Equal(3, jobs.TotalCount);

        // An unknown column becomes "id" and still pages.
        var unknown = await Accounts(r => Task.FromResult(r.SanitizeOrderBy("name; drop table accounts", null)));
        // With no direction given, the fallback is DESC.
        Assert.Equal(("id", "DESC"), unknown);
        Assert.Equal(3, (await Accounts(r => r.GetPagedAsync(t, a => true, 0, 2, unknown.orderBy, unknown.orderDirection))).TotalCount);
        Assert.Equal(3, (await Parties(r => { var (o, d) = r.SanitizeOrderBy("nope", "asc"); return r.GetPagedAsync(t, p => true, 0, 2, o, d); })).TotalCount);
        // Unknown columns still page for every repository kind; the jobs' page holds its limit of
        // two.
        Assert.Equal(2, (await Jobs(r => { var (o, d) = r.SanitizeOrderBy("nope", "asc"); return r.GetPagedAsync(t, j => true, 0, 2, o, d); })).Items.Length);
    }

    [Fact]
    public async Task UpsertAsync_InsertsThenUpdates()
    {
        var t = Tenant();
        var account = new Account { Name = "first" };
        // The first upsert inserts; the second carries the same id and updates that row, leaving
        // one account named second.
        await Accounts(r => r.UpsertAsync(t, account));
        await Accounts(r => r.UpsertAsync(t, new Account { Id = account.Id, Name = "second" }));
        Assert.Equal(new[] { "second" }, (await Accounts(r => r.GetAllForTenantCodeAsync(t))).Select(a => a.Name));

        var party = new Party { DisplayName = "first" };
        await Parties(r => r.UpsertAsync(t, party));
        await Parties(r => r.UpsertAsync(t, new Party { Id = party.Id, DisplayName = "second" }));
        Assert.Equal(new[] { "second" }, (await Parties(r => r.GetAllForTenantCodeAsync(t))).Select(p => p.DisplayName));

        // The job upsert returns the stored entity, whose Id the second job reuses.
        var job = await Jobs(r => r.UpsertAsync(t, Job("first")));
        var again = Job("second");
        // The second job takes the first one's Id and CallId, so it differs only in Status.
        again.Id = job.Id;
        again.CallId = job.CallId;
        await Jobs(r => r.UpsertAsync(t, again));
        Assert.Equal(new[] { "second" }, (await Jobs(r => r.GetAllForTenantCodeAsync(t))).Select(j => j.Status));
    }

    [Fact]
    public async Task EmptyTenantCode_IsRejected()
    {
        // An empty tenant code is rejected just like null, with ArgumentNullException, for reads
        // and removals alike.
        await Assert.ThrowsAsync<ArgumentNullException>(() => Accounts(r => r.GetAllForTenantCodeAsync("")));
        await Assert.ThrowsAsync<ArgumentNullException>(() => Accounts(r => r.RemoveAsync("", "id")));
        await Assert.ThrowsAsync<ArgumentNullException>(() => Parties(r => r.GetAllForTenantCodeAsync("")));
        await Assert.ThrowsAsync<ArgumentNullException>(() => Parties(r => r.RemoveRangeAsync("", new[] { Guid.NewGuid() })));
        await Assert.ThrowsAsync<ArgumentNullException>(() => Jobs(r => r.GetAllForTenantCodeAsync(null)));
        await Assert.ThrowsAsync<ArgumentNullException>(() => Jobs(r => r.RemoveAsync("", 1L)));
    }

    [Fact]
    public async Task RawSqlCount_TakesItsValueAsAParameter()
    {
        string t = Tenant(), other = Tenant();
        await Accounts(r => r.AddAsync(t, new Account { Name = "a" }));
        await Accounts(r => r.AddAsync(t, new Account { Name = "b" }));
        await Accounts(r => r.AddAsync(other, new Account { Name = "c" }));

        // The {0} value goes to the database as a parameter, not as SQL text.
        Assert.Equal(2, await Accounts(r => r.FromSqlRawCount("SELECT * FROM accounts WHERE tenant_code = {0}", t)));
        // The quotes become part of the compared value, so no tenant code matches and the count is
        // 0.
        Assert.Equal(0, await Accounts(r => r.FromSqlRawCount("SELECT * FROM accounts WHERE tenant_code = {0}", t + "' OR '1'='1")));
        // Interpolated values become parameters too; only the other tenant's single account is
        // counted.
        Assert.Equal(1, await Accounts(r => r.FromSqlInterpolatedCount($"SELECT * FROM accounts WHERE tenant_code = {other}")));
    }

    [Fact]
    public async Task Projections_ReadOnlyTheSelectedValues()
    {
        var t = Tenant();
        var a = await Accounts(r => r.AddAsync(t, new Account { Name = "a", Phone = "1" }));
        // Projections return only the selected member: the phone for an id, the name for a match,
        // and all names for a tenant.
        Assert.Equal(new[] { "1" }, await Accounts(r => r.GetAsync(t, new[] { a.Id }, x => x.Phone)));
        Assert.Equal("a", await Accounts(r => r.GetFirstOrDefaultAsync(t, x => x.Phone == "1", x => x.Name)));
        Assert.Equal(new[] { "a" }, await Accounts(r => r.GetAllForTenantCodeAsync(t, x => x.Name)));
    }

    [Fact]
    public async Task SoftDeleteWhereAsync_StampsTheDeletionAndHidesTheRows()
    {
        var t = Tenant();
        var a = await Accounts(r => r.AddAsync(t, new Account { Name = "gone" }));
        await Accounts(r => r.AddAsync(t, new Account { Name = "kept" }));

        // Returns the number of rows it marked.
        Assert.Equal(1, await Accounts(r => r.SoftDeleteWhereAsync(t, x => x.Name == "gone")));
        Assert.Equal(new[] { "kept" }, (await Accounts(r => r.GetAllForTenantCodeAsync(t))).Select(x => x.Name));
        // Read straight from the table, the row is still there, flagged as deleted and stamped
        // with a time, although the repository read above leaves it out.
        var row = await Accounts(r => r.GetContext().Accounts.AsNoTracking().SingleAsync(x => x.Id == a.Id));
        Assert.True(row.IsDeleted);
        Assert.NotNull(row.DeletedDateTime);
    }

    [Fact]
    public async Task ModifiedAfterAndCreatedBetween_ReadByTime()
    {
        var t = Tenant();
        // The cut-off is taken a second before the inserts, so both rows fall after it.
        var before = DateTime.UtcNow.AddSeconds(-1);
        await Accounts(r => r.AddAsync(t, new Account { Name = "jan", CreatedDate = new DateTime(2020, 1, 15, 0, 0, 0, DateTimeKind.Utc) }));
        await Accounts(r => r.AddAsync(t, new Account { Name = "feb", CreatedDate = new DateTime(2020, 2, 1, 0, 0, 0, DateTimeKind.Utc) }));

        // The end bound is exclusive: feb is created exactly at the end given and is left out.
        var january = await Accounts(r => r.GetCreatedBetweenAsync(t, new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2020, 2, 1, 0, 0, 0, DateTimeKind.Utc)));
        Assert.Equal(new[] { "jan" }, january.Select(a => a.Name));
        // Both rows count as modified after the cut-off although their CreatedDate is in 2020, so
        // this filter does not go by CreatedDate.
        Assert.Equal(2, (await Accounts(r => r.GetModifiedAfterAsync(t, before))).Length);
        // A cut-off a minute ahead finds nothing.
        Assert.Empty(await Accounts(r => r.GetModifiedAfterAsync(t, DateTime.UtcNow.AddMinutes(1))));
    }

    [Fact]
    public async Task CrossTenant_CountsDistinctCodesAndBulkUpdates()
    {
        string t1 = Tenant(), t2 = Tenant();
        await Accounts(r => r.AddAsync(t1, new Account { Name = "a" }));
        await Accounts(r => r.AddAsync(t1, new Account { Name = "b" }));
        await Accounts(r => r.AddAsync(t2, new Account { Name = "c" }));
        var mine = new[] { t1, t2 };

        // Counts are grouped by tenant code over the rows matching the predicate.
        var counts = await Accounts(r => r.GetCountByTenantAsync(a => mine.Contains(a.TenantCode)));
        // Ordering by whether the code is t2 puts t1 (2 rows) before t2 (1 row), whatever order
        // the query returns.
        Assert.Equal(new[] { (t1, 2), (t2, 1) }, counts.OrderBy(c => c.TenantCode == t2).Select(c => (c.TenantCode, c.Count)));
        // Distinct codes cover every tenant in the table, so the test checks only that both of its
        // own appear.
        Assert.Superset(mine.ToHashSet(), (await Accounts(r => r.GetDistinctTenantCodesAsync())).ToHashSet());

        // UpdateAllAsync applies the action to each matching row and returns how many it changed,
        // 2 for t1.
        Assert.Equal(2, await Accounts(r => r.UpdateAllAsync(a => a.TenantCode == t1, a => a.Phone = "bulk")));
        Assert.All(await Accounts(r => r.GetAllForTenantCodeAsync(t1)), a => Assert.Equal("bulk", a.Phone));
        // t2's account keeps a null phone.
        Assert.Null((await Accounts(r => r.GetAllForTenantCodeAsync(t2))).Single().Phone);
    }

    [Fact]
    public async Task GetByIdsBatchedAsync_ReadsLongIdListsInBatches()
    {
        var t = Tenant();
        var first = await Accounts(r => r.AddAsync(t, new Account { Name = "first" }));
        var last = await Accounts(r => r.AddAsync(t, new Account { Name = "last" }));
        // 1202 ids: the two real ones at either end with 1200 unknown ids between them.
        var ids = new[] { first.Id }.Concat(Enumerable.Range(0, 1200).Select(i => $"missing-{i}")).Append(last.Id).ToArray();

        var found = await Accounts(r => r.GetByIdsBatchedAsync(t, ids));
        // Unknown ids are skipped, and the two found come back as first, then last.
        Assert.Equal(new[] { "first", "last" }, found.Select(a => a.Name));
    }

    [Fact]
    public async Task SchemaExtensions_NameTheTableAndColumns()
    {
        await using var scope = _host.Scope();
        var accounts = _host.Get<IEntityRepository<Account>>(scope);

        // Names come from the EF model: the table name, and column names looked up by property
        // name regardless of case.
        Assert.Equal("accounts", accounts.GetTableName());
        Assert.Equal("tenant_code", accounts.GetColumnName("TENANTCODE"));
        // An unknown property throws SchemaColumnPropertyException.
        Assert.Throws<SchemaColumnPropertyException>(() => accounts.GetColumnName("nope"));
        var (table, columns) = accounts.GetSchemaDetails();
        // The details pair the table name with a map from property name to column name.
        Assert.Equal(("accounts", "deleted_date_time"), (table, columns[nameof(Account.DeletedDateTime)]));
    }

    [Fact]
    public async Task RunInTransactionAsync_RollsBackWhenTheWorkThrows()
    {
        var t = Tenant();
        await using var scope = _host.Scope();
        var parties = _host.Get<IEntityV2Repository<Party>>(scope);

        // The exception leaves RunInTransactionAsync with its own type, and the party added inside
        // is rolled back.
        await Assert.ThrowsAsync<InvalidOperationException>(() => parties.RunInTransactionAsync(async ct =>
        {
            await parties.AddAsync(t, new Party { DisplayName = "rolled back" }, ct);
            throw new InvalidOperationException("fail");
        }));
        // When the work completes, the transaction commits, so "kept" is the only party found.
        await parties.RunInTransactionAsync(ct => parties.AddAsync(t, new Party { DisplayName = "kept" }, ct));

        Assert.Equal(new[] { "kept" }, (await Parties(r => r.GetAllForTenantCodeAsync(t))).Select(p => p.DisplayName));
    }
}
