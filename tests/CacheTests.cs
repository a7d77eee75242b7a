/*
 * Runs the Redis-backed cache services end to end. Each test resolves a service from a new DI
 * scope of the shared TestHost, writes or seeds data, reads it back and removes it. Read-through
 * caches are checked in three steps: Seed puts rows in PostgreSQL, a first read fills Redis, and
 * DeleteRows removes the rows before a second read, so the second answer can only come from the
 * cache. Tenant codes come from NewTenant, which records each one in the fixture's Tenants list so
 * Dispose can clear their keys. For the whole class the host sets the User time-to-live to five
 * minutes.
 */
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Extensions.EntityCache;
using CYVITIX.Service.Datastore.Postgres.Extensions.EntityRepository;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Guardian;
using CYVITIX.Service.Datastore.Postgres.Models.Management;
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;
using CYVITIX.Service.Datastore.Postgres.Models.Time;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using StackExchange.Redis.Extensions.Core.Abstractions;

namespace Datastore.Tests;

/// <summary>
/// The Redis caches on a real redis-server (DATASTORE_TEST_REDIS, localhost by default) over PostgreSQL.
/// Each test works under tenant codes of its own, whose keys are removed when the class is done.
/// </summary>
public class CacheTests : IClassFixture<CacheTests.Database>
{
    /// <summary>
    /// Class fixture: xUnit builds one instance for all tests in CacheTests and disposes it after
    /// the last one, so the host and the list of tenant codes outlive each test.
    /// </summary>
    public sealed class Database : IDisposable
    {
        /// <summary>
        /// The lambda sets the User entry of RedisTimeToLiveConfiguration:DurationInMinutes to 5 in
        /// the host's settings. EnsureCreated is called once here so seeding works from the first
        /// test.
        /// </summary>
        public TestHost Host { get; } = new TestHost(s => s["RedisTimeToLiveConfiguration:DurationInMinutes:User"] = "5").EnsureCreated();
        /// <summary>
        /// Every code NewTenant hands out is added here, so Dispose knows which tenants' Redis keys
        /// to clear.
        /// </summary>
        public List<string> Tenants { get; } = new();

        public void Dispose()
        {
            // Keys are cleared first because the clearing goes through Host, which the next line
            // disposes.
            Host.RemoveRedisKeys(Tenants);
            Host.Dispose();
        }
    }

    private readonly Database _db;
    private readonly TestHost _host;

    /// <summary>
    /// xUnit passes in the shared fixture; _host is only a shorthand for _db.Host.
    /// </summary>
    public CacheTests(Database database)
    {
        _db = database;
        _host = database.Host;
    }

    private string NewTenant()
    {
        // A "cache" prefix plus the first 10 of the 32 hex digits of a new Guid gives a
        // 15-character code unique to the call, so tests do not share keys or rows.
        var tenant = "cache" + Guid.NewGuid().ToString("N")[..10];
        // The lock guards the fixture's List<T>, which has no locking of its own, in case codes
        // are added from tests running at the same time.
        lock (_db.Tenants) _db.Tenants.Add(tenant);
        return tenant;
    }

    private async Task Seed(params object[] rows)
    {
        // Each seed gets its own scope and context, so the rows are committed and no tracked
        // copies are left in the scope the test resolves its cache from.
        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);
        // AddRange on the context takes untyped objects and finds each row's entity type at run
        // time, so users, teams and members can go in together and are saved by one
        // SaveChangesAsync.
        context.AddRange(rows);
        await context.SaveChangesAsync();
    }

    /// <summary>Deletes the tenant's rows of T, so a later read can only come from Redis.</summary>
    private async Task DeleteRows<T>(string tenant) where T : class
    {
        // A scope of its own again, so the delete is committed before the test's next cache read.
        await using var scope = _host.Scope();
        // EF.Property names TenantCode as a string, so this works for any mapped T with that
        // property. ExecuteDeleteAsync issues one DELETE in the database without loading or
        // tracking the rows.
        await _host.Get<CyvitixDbContext>(scope).Set<T>()
            .Where(e => EF.Property<string>(e, "TenantCode") == tenant).ExecuteDeleteAsync();
    }

    // Generic entity caches

    [Fact]
    public async Task RedisCacheService_CachesEntitiesReadsThemByKeyPrefixAndPredicateAndEvicts()
    {
        // Written straight into Redis. Nothing is seeded, so every read below comes from the
        // cache.
        var tenant = NewTenant();
        var ann = new User { TenantCode = tenant, DisplayName = "Ann" };
        var bob = new User { TenantCode = tenant, DisplayName = "Bob" };
        await using var scope = _host.Scope();
        var cache = _host.Get<IRedisCacheService>(scope);

        Assert.True(await cache.CacheAsync(new[] { ann, bob }, TimeSpan.FromMinutes(5)));
        // A second type under the same tenant. GetAllItemsAsync<User> at the end still finds one
        // item, so a read of one type skips other types' entries.
        Assert.True(await cache.CacheAsync(new UserNotification { TenantCode = tenant }, TimeSpan.FromMinutes(5)));

        Assert.Equal("Ann", (await cache.TryGetAsync<User>(tenant, ann.Id))!.DisplayName);
        Assert.Equal(bob.Id, Assert.Single(await cache.GetItemsAsync<User>(tenant, u => u.DisplayName == "Bob")).Id);
        // Keys take the form "{tenant}.User:{id}". The prefix read looks among the keys starting
        // with that tenant and type and returns one item matching the predicate.
        Assert.Equal(bob.Id, (await cache.TryGetWithKeyPrefixAsync<User>($"{tenant}.User:", u => u.DisplayName == "Bob"))!.Id);
        // One key exists and one was never written. The result holds only the entry that was
        // found, with no null in place of the other.
        Assert.Equal(ann.Id, Assert.Single(await cache.TryGetWithKeysAsync<User>(new List<string> { $"{tenant}.User:{ann.Id}", $"{tenant}.User:none" })).Id);

        // After Ann is evicted only Bob's entry is left, so the tenant-wide read returns one user.
        Assert.True(await cache.CacheEvictAsync<User>(tenant, ann.Id));
        Assert.Null(await cache.TryGetAsync<User>(tenant, ann.Id));
        Assert.Single(await cache.GetAllItemsAsync<User>(tenant));
    }

    [Fact]
    public async Task EntityCache_WritesTheKeysCategoryCacheReads()
    {
        // IEntityCache writes and ICategoryCache reads, so the test shows the two agree on how
        // keys are laid out.
        var tenant = NewTenant();
        var user = new User { TenantCode = tenant, DisplayName = "Ann" };
        var teams = new TeamsData { TenantCode = tenant, Teams = new[] { new TeamDto { Name = "Sales" } } };
        await using var scope = _host.Scope();
        var entityCache = _host.Get<IEntityCache>(scope);
        var categoryCache = _host.Get<ICategoryCache>(scope);

        await entityCache.CacheAsync(tenant, user);
        // includeIdInKey: false caches TeamsData under a key built from tenant and type alone, so
        // it is read back and evicted with no id.
        await entityCache.CacheAsync(tenant, teams, includeIdInKey: false);

        Assert.Equal("Ann", (await categoryCache.TryGetAsync<User>(tenant, user.Id))!.DisplayName);
        Assert.Equal("Sales", Assert.Single((await categoryCache.TryGetAsync<TeamsData>(tenant))!.Teams).Name);
        // Eviction by tenant alone removes that id-less key.
        await entityCache.CacheEvictAsync<TeamsData>(tenant);
        Assert.Null(await categoryCache.TryGetAsync<TeamsData>(tenant));
    }

    [Fact]
    public async Task UserIdToken_IsReadAndRemovedByTheIdTokenItIsCachedUnder()
    {
        var tenant = NewTenant();
        // The token's Id is the id token itself and differs from UserId; it is the key every call
        // below uses.
        var token = new UserIdToken { Id = "id-token-" + tenant, UserId = "u1", RefreshToken = "refresh-" + tenant };
        await using var scope = _host.Scope();
        var cache = _host.Get<IEntityCache>(scope);
        var logger = NullLogger.Instance;

        Assert.True(await cache.CacheUserIdTokenAsync(tenant, token, TimeSpan.FromMinutes(5), logger));

        // Read and removal both go by token.Id, the value the token was cached under.
        Assert.Equal(token.RefreshToken, (await cache.GetUserIdTokenAsync(tenant, token.Id, logger))!.RefreshToken);
        Assert.True(await cache.RemoveUserIdTokenAsync(tenant, token.Id, logger));
        Assert.Null(await cache.GetUserIdTokenAsync(tenant, token.Id, logger));
    }

    [Fact]
    public async Task RedisCacheServiceV2_KeepsItemsUnderOneKeyAndReadsValuesByKeys()
    {
        // Unlike the per-entity caches, V2 can keep a whole list under one tenant-and-type key and
        // edit single items in it by predicate.
        var tenant = NewTenant();
        await using var scope = _host.Scope();
        var cache = _host.Get<IRedisCacheServiceV2>(scope);
        var key = cache.BuildKeyByTenantAndType<Timeslot>(tenant);
        var monday = new Timeslot { DayOfTheWeek = "Monday", StartTime = "09:00" };
        var friday = new Timeslot { DayOfTheWeek = "Friday", StartTime = "09:00" };

        // SetItemsAsync stores both slots under the one key; the predicates below pick items out
        // of that list.
        Assert.True(await cache.SetItemsAsync(key, new[] { monday, friday }));
        // The replacement is matched by predicate, not by id: Monday's slot moves from 09:00 to
        // 10:00 and Friday's is untouched.
        Assert.True(await cache.UpdateItemAsync(key, new Timeslot { DayOfTheWeek = "Monday", StartTime = "10:00" }, t => t.DayOfTheWeek == "Monday"));
        Assert.Equal("10:00", (await cache.GetItemAsync<Timeslot>(key, t => t.DayOfTheWeek == "Monday")).StartTime);
        // DeleteItemByIdAsync takes a predicate here; Friday's slot goes and one item is left.
        Assert.True(await cache.DeleteItemByIdAsync<Timeslot>(key, t => t.DayOfTheWeek == "Friday"));
        Assert.Single(await cache.GetAllItemsAsync<Timeslot>(key));
        // RemoveAllAsync clears the list, and reading it afterwards yields an empty result rather
        // than null.
        Assert.True(await cache.RemoveAllAsync<Timeslot>(key));
        Assert.Empty(await cache.GetAllItemsAsync<Timeslot>(key));

        // From here each item has its own key, built from tenant, type and id.
        var first = cache.BuildKeyByTenantTypeAndId<Timeslot>(tenant, "1");
        Assert.True(await cache.SetAsync(first, monday, TimeSpan.FromMinutes(5)));
        // Key "1" was set and key "2" never was, so GetAsyncAll returns only the one stored value.
        var values = await cache.GetAsyncAll<Timeslot>(new[] { first, cache.BuildKeyByTenantTypeAndId<Timeslot>(tenant, "2") });
        Assert.Equal("Monday", Assert.Single(values).DayOfTheWeek);
        Assert.True(await cache.RemoveAsync<Timeslot>(first));
        // ExistsAsync confirms the key itself is gone, not just its value.
        Assert.False(await cache.ExistsAsync(first));
    }

    // Clients

    [Fact]
    public async Task ClientCache_ReadsThroughByTenantAndFindsByCrmAndSfClientIds()
    {
        var tenant = NewTenant();
        // CRMDetails carries both ids the client is looked up by later, each made unique with the
        // tenant code.
        var client = new Client
        {
            TenantCode = tenant, Name = "Acme", ZitadelOrganizationId = "org",
            CRMDetails = new CRMInfo { RemoteId = "crm-" + tenant, ZitadelSfClientId = "sf-" + tenant }
        };
        await Seed(client);
        await using var scope = _host.Scope();
        var cache = _host.Get<IClientCacheService>(scope);

        // The first read finds nothing in Redis, loads the client from PostgreSQL and caches it.
        Assert.Equal("Acme", (await cache.GetClientAsync(tenant))!.Name);
        await DeleteRows<Client>(tenant);
        // The rows are gone, so this answer shows the client stayed in the cache.
        Assert.Equal("Acme", (await cache.GetClientAsync(tenant))!.Name);

        // The CRM lookup takes only the remote id. The SF lookup also takes a tenant code, and a
        // different code finds nothing.
        Assert.Equal(client.Id, (await cache.GetClientByCrmRemoteIdAsync("crm-" + tenant))!.Id);
        Assert.Equal(client.Id, (await cache.GetClientByZitadelSfClientIdAsync("sf-" + tenant, tenant))!.Id);
        Assert.Null(await cache.GetClientByZitadelSfClientIdAsync("sf-" + tenant, "other" + tenant));
        // A predicate lookup matches the same cached client, although its row is deleted.
        Assert.Equal(client.Id, (await cache.GetClientByPredicateAsync(c => c.TenantCode == tenant))!.Id);

        client.Name = "Acme Ltd";
        // Upsert writes the changed name over the cached entry, as the next read shows.
        Assert.True(await cache.UpsertClientAsync(client));
        Assert.Equal("Acme Ltd", (await cache.GetClientAsync(tenant))!.Name);
        client.CRMDetails.RemoteId = "crm2-" + tenant;
        Assert.True(await cache.UpsertClientAsync(client));
        // After the remote id changes, the old id finds nothing, so the upsert leaves no entry
        // reachable under the previous remote id.
        Assert.Null(await cache.GetClientByCrmRemoteIdAsync("crm-" + tenant));
    }

    [Fact]
    public async Task ClientLookups_ReadTheSharedClientsKeyAndTheClientCachesEntry()
    {
        var tenant = NewTenant();
        // ApplicationUrl carries the tenant code, so the URL lookup below can match only this
        // client.
        var client = new Client { TenantCode = tenant, Name = "Acme", ApplicationUrl = $"https://{tenant}.example", ZitadelOrganizationId = "org" };
        await Seed(client);
        await using var scope = _host.Scope();
        var repository = _host.Get<IEntityRepository<Client>>(scope);
        var cacheV2 = _host.Get<IRedisCacheServiceV2>(scope);
        var logger = NullLogger.Instance;

        // The repository extension reads the client through the V2 cache's key that holds all
        // clients.
        Assert.Equal(client.Id, (await repository.GetClientAsync(cacheV2, tenant, logger)).Id);
        // This fills the IClientCacheService entry that the IEntityCache lookup below reads.
        await _host.Get<IClientCacheService>(scope).GetClientAsync(tenant);
        // With the rows gone, both lookups below must be answered from Redis.
        await DeleteRows<Client>(tenant);

        // A URL with a path after the application URL still matches the client.
        Assert.Equal(client.Id, (await repository.GetClientForUrlAsync(cacheV2, client.ApplicationUrl + "/calls", null, logger)).Id);
        Assert.Equal(client.Id, (await repository.GetClientAsync(_host.Get<IEntityCache>(scope), tenant, logger)).Id);
        // The type-only key is built without a tenant code, so the test takes its own client out
        // of it by predicate.
        await cacheV2.DeleteItemByIdAsync<Client>(cacheV2.BuildKeyByTypeOnly<Client>(), c => c.TenantCode == tenant);
    }

    // Users

    [Fact]
    public async Task UserCache_ReadsAUserThroughAndRemovesIt()
    {
        var tenant = NewTenant();
        var user = new User { TenantCode = tenant, DisplayName = "Ann" };
        await Seed(user);
        await using var scope = _host.Scope();
        var cache = _host.Get<IUserCacheService>(scope);

        // The first read loads the user from PostgreSQL into Redis; after the delete the same call
        // can only be answered from the cache.
        Assert.Equal("Ann", (await cache.GetUserFromCache(tenant, user.Id))!.DisplayName);
        await DeleteRows<User>(tenant);
        Assert.Equal("Ann", (await cache.GetUserFromCache(tenant, user.Id))!.DisplayName);
        Assert.True(await cache.RemoveUserFromCache(tenant, user.Id));
        // With the cache entry removed and the row deleted, the read returns null.
        Assert.Null(await cache.GetUserFromCache(tenant, user.Id));
    }

    [Fact]
    public async Task UserCache_ReadsTenantUsersInBulkAndAnEmptyTenantReadsAsEmpty()
    {
        var tenant = NewTenant();
        var ann = new User { TenantCode = tenant, DisplayName = "Ann" };
        var bob = new User { TenantCode = tenant, DisplayName = "Bob" };
        // The third user is marked IsDeleted and is left out of the cached list.
        await Seed(ann, bob, new User { TenantCode = tenant, DisplayName = "Gone", IsDeleted = true });
        await using var scope = _host.Scope();
        var cache = _host.Get<IUserCacheService>(scope);

        // Two of the three seeded users: the deleted one is excluded.
        Assert.Equal(2, (await cache.GetAllTenentUsersFromCache(tenant))!.Length);
        await DeleteRows<User>(tenant);
        // The whole list was cached on the first call, so it survives the row delete.
        Assert.Equal(2, (await cache.GetAllTenentUsersFromCache(tenant))!.Length);
        // Picks users out of the cached list by id; only Bob is asked for.
        Assert.Equal("Bob", Assert.Single((await cache.GetTenantUsersFromCache(tenant, new List<string> { bob.Id }))!).DisplayName);

        // A tenant with no users reads as an empty array, not null.
        Assert.Empty((await cache.GetAllTenentUsersFromCache(NewTenant()))!);
    }

    [Fact]
    public async Task UserCache_KeepsAnOnlineStatusWhileAClientIsConnected()
    {
        var tenant = NewTenant();
        // Online status is cached only, with no database row behind it.
        var status = new UserOnlineStatus { Id = "u1", ConnectedClients = new List<string> { "web" } };
        await using var scope = _host.Scope();
        var cache = _host.Get<IUserCacheService>(scope);

        Assert.True(await cache.SetUserConnectionInCache(tenant, status));
        Assert.Equal("web", Assert.Single((await cache.GetUserConnectionFromCache(tenant, "u1"))!.ConnectedClients));
        Assert.Single((await cache.GetAllUsersConnectionFromCache(tenant))!);

        status.ConnectedClients.Clear();
        // With no connected clients left, the update removes the status instead of storing an
        // empty list.
        Assert.True(await cache.UpdateUserConnectionInCache(tenant, status));
        Assert.Null(await cache.GetUserConnectionFromCache(tenant, "u1"));
    }

    [Fact]
    public async Task UserRedisCache_ReadsThroughAndReturnsNullForAnUnknownUser()
    {
        var tenant = NewTenant();
        var user = new User { TenantCode = tenant, DisplayName = "Ann" };
        await Seed(user);
        await using var scope = _host.Scope();
        var cache = _host.Get<IUserRedisCacheService>(scope);

        // Ann is the only user seeded, so the tenant list holds exactly her.
        Assert.Equal("Ann", Assert.Single(await cache.GetAllTenentUsersFromCache(tenant)).DisplayName);
        Assert.Equal("Ann", (await cache.GetUserFromCache(tenant, user.Id)).DisplayName);
        await DeleteRows<User>(tenant);
        // Same read-through as the other user cache: the row delete does not reach the cached
        // copy.
        Assert.Equal("Ann", (await cache.GetUserFromCache(tenant, user.Id)).DisplayName);
        Assert.True(await cache.RemoveUserFromCache(tenant, user.Id));
        Assert.Null(await cache.GetUserFromCache(tenant, user.Id));
    }

    // Teams

    [Theory]
    [InlineData(typeof(ITeamsCacheService))]
    [InlineData(typeof(ITeamsRedisCacheService))]
    public async Task TeamsCache_ReadsTeamsThroughAndFindsThemByIdRouteAndNumber(Type service)
    {
        // Runs once per service type, so both team caches are held to one behaviour.
        var tenant = NewTenant();
        var user = new User { TenantCode = tenant, DisplayName = "Ann" };
        // Only Sales gets members, a hunt group and a phone number; Support makes the team count
        // two.
        var team = new Team { TenantCode = tenant, Name = "Sales", Route = "sales" };
        var huntGroup = new TeamHuntGroup { TenantCode = tenant, TeamId = team.Id, Name = "Front" };
        // The phone number is tied to the team through UsedByType Team and UsedById.
        await Seed(user, team, new Team { TenantCode = tenant, Name = "Support", Route = "support" },
            new TeamMember { TenantCode = tenant, TeamId = team.Id, UserId = user.Id, Role = "Agent", IsOwner = true },
            huntGroup, new HuntGroupMember { TenantCode = tenant, TeamHuntGroupId = huntGroup.Id, UserId = user.Id, Role = "Agent" },
            new TenantPhoneNumber { TenantCode = tenant, PhoneNumber = "+15550100", PhoneType = PhoneType.Phone, UsedByType = PhoneNumberUsageType.Team, UsedById = team.Id });
        await using var scope = _host.Scope();
        // dynamic resolves each call at run time by name, so both interfaces must offer these
        // methods with matching parameters. The casts turn the dynamic results back into arrays
        // and DTOs for the asserts.
        dynamic cache = scope.ServiceProvider.GetRequiredService(service);

        Assert.Equal(2, ((TeamDto[])await cache.GetTeamsByTenantCode(tenant)).Length);
        // Hunt group members go first, then hunt groups, team members and teams, so no row is
        // removed while another of the tenant still refers to it. The phone number row stays.
        await DeleteRows<HuntGroupMember>(tenant);
        await DeleteRows<TeamHuntGroup>(tenant);
        await DeleteRows<TeamMember>(tenant);
        await DeleteRows<Team>(tenant);
        // Every lookup from here on runs after the delete, so it is answered from what
        // GetTeamsByTenantCode cached.
        Assert.Equal("Sales", ((TeamDto)await cache.GetTeamById(tenant, team.Id)).Name);
        Assert.Equal(team.Id, ((TeamDto)await cache.GetTeamByRouteCode(tenant, "sales")).Id);
        Assert.Equal(team.Id, ((TeamDto)await cache.GetTeamByPhoneNo(tenant, "+15550100")).Id);
        Assert.Equal(user.Id, Assert.Single((MemberDto[])await cache.GetTeamMembersByTeamId(tenant, team.Id)).UserId);
        Assert.Equal("Front", Assert.Single((HuntGroupDto[])await cache.GetHuntGroupsByTeamId(tenant, team.Id)).Name);
        // Takes the team id as well as the hunt group id.
        Assert.Single((MemberDto[])await cache.GetHuntGroupMembersByHuntGroupId(tenant, team.Id, huntGroup.Id));

        // An unknown team id gives null, not an empty array, for members, hunt groups and hunt
        // group members.
        Assert.Null((MemberDto[])await cache.GetTeamMembersByTeamId(tenant, "unknown"));
        Assert.Null((HuntGroupDto[])await cache.GetHuntGroupsByTeamId(tenant, "unknown"));
        Assert.Null((MemberDto[])await cache.GetHuntGroupMembersByHuntGroupId(tenant, "unknown", huntGroup.Id));
    }

    [Theory]
    [InlineData(typeof(ITeamsCacheService))]
    [InlineData(typeof(ITeamsRedisCacheService))]
    public async Task TeamsCache_UpdateHuntGroupReplacesItInItsTeam_AndRefusesAnUnknownTeam(Type service)
    {
        var tenant = NewTenant();
        var team = new Team { TenantCode = tenant, Name = "Sales" };
        var huntGroup = new TeamHuntGroup { TenantCode = tenant, TeamId = team.Id, Name = "Front" };
        await Seed(team, huntGroup);
        await using var scope = _host.Scope();
        dynamic cache = scope.ServiceProvider.GetRequiredService(service);

        // Renames the hunt group from Front to Back inside its team in the cache; the read below
        // returns the single, replaced group.
        Assert.True(await cache.UpdateHuntGroup(tenant, new HuntGroupDto { Id = huntGroup.Id, TeamId = team.Id, Name = "Back" }));
        Assert.Equal("Back", Assert.Single((HuntGroupDto[])await cache.GetHuntGroupsByTeamId(tenant, team.Id)).Name);
        // A team id not in the cache makes the update return false.
        Assert.False(await cache.UpdateHuntGroup(tenant, new HuntGroupDto { Id = huntGroup.Id, TeamId = "unknown" }));
        // A fresh tenant has no teams at all, so the update is refused there too.
        Assert.False(await cache.UpdateHuntGroup(NewTenant(), new HuntGroupDto { Id = huntGroup.Id, TeamId = team.Id }));
    }

    // Tenant settings, business hours, licences, prompts and call activity

    [Fact]
    public async Task TenantCache_ReadsSettingsThroughUnderTheTenantCodeAndRemovesThem()
    {
        var tenant = NewTenant();
        // Settings are keyed by tenant code alone.
        await Seed(new TenantSettings { TenantCode = tenant, SmsHeader = "Acme" });
        await using var scope = _host.Scope();
        var cache = _host.Get<ITenantCacheService>(scope);

        Assert.Equal("Acme", (await cache.GetTenantSetting(tenant))!.SmsHeader);
        await DeleteRows<TenantSettings>(tenant);
        // Still read after the row delete, so the first call cached them.
        Assert.Equal("Acme", (await cache.GetTenantSetting(tenant))!.SmsHeader);
        Assert.True(await cache.RemoveTenantSetting(tenant));
        // Removed from Redis and with no row left, the read returns null.
        Assert.Null(await cache.GetTenantSetting(tenant));
    }

    [Fact]
    public async Task TenantSettingsRedisCache_ReplacesAndRemovesOneTenantsSettingsUnderTheSharedKey()
    {
        var tenant = NewTenant();
        // Two tenants' settings share one key; each must be replaced and removed without touching
        // the other.
        var other = NewTenant();
        await using var scope = _host.Scope();
        var cache = _host.Get<ITenantSettingsRedisCacheService>(scope);

        Assert.True(await cache.SetTenantSettingsAsync(new TenantSettings { TenantCode = tenant, SmsHeader = "old" }));
        Assert.True(await cache.SetTenantSettingsAsync(new TenantSettings { TenantCode = other, SmsHeader = "other" }));
        // A second set for the same tenant replaces its earlier entry rather than adding another.
        Assert.True(await cache.SetTenantSettingsAsync(new TenantSettings { TenantCode = tenant, SmsHeader = "new" }));

        Assert.Equal("new", (await cache.GetTenantSettingsByCode(tenant)).SmsHeader);
        Assert.Equal("other", (await cache.GetTenantSettingsByCode(other)).SmsHeader);
        // Removing one tenant's settings leaves the other tenant's entry in the shared key.
        Assert.True(await cache.RemoveTenantSettings(tenant));
        Assert.Null(await cache.GetTenantSettingsByCode(tenant));
        Assert.Equal("other", (await cache.GetTenantSettingsByCode(other)).SmsHeader);
        // Clears the other tenant's entry as well before the test ends.
        Assert.True(await cache.RemoveTenantSettings(other));
    }

    [Fact]
    public async Task TenantSettingsRedisCache_SettingsSetAgainReadBack()
    {
        var tenant = NewTenant();
        var settings = new TenantSettings { TenantCode = tenant, SmsHeader = "Acme" };
        await using var scope = _host.Scope();
        var cache = _host.Get<ITenantSettingsRedisCacheService>(scope);

        // Twenty alternating sets and reads of the same object; each read right after a set must
        // see it.
        for (var round = 0; round < 20; round++)
        {
            Assert.True(await cache.SetTenantSettingsAsync(settings));
            // The ?. turns a missing entry into an equality mismatch against null instead of a
            // NullReferenceException.
            Assert.Equal("Acme", (await cache.GetTenantSettingsByCode(tenant))?.SmsHeader);
        }
        Assert.True(await cache.RemoveTenantSettings(tenant));
    }

    [Fact]
    public async Task TenantBusinessHourCache_ReadsHoursThroughInDayOrderAndInvalidates()
    {
        var tenant = NewTenant();
        // Friday is seeded first, so the read below shows the hours come back in weekday order,
        // not insertion order.
        await Seed(new TenantBusinessHour { TenantCode = tenant, DayOfTheWeek = "Friday", StartTime = "09:00" },
            new TenantBusinessHour { TenantCode = tenant, DayOfTheWeek = "Monday", StartTime = "08:00" });
        await using var scope = _host.Scope();
        var cache = _host.Get<ITenantBusinessHourCacheService>(scope);

        Assert.Equal(new[] { "Monday", "Friday" }, (await cache.GetHoursAsync(tenant)).Select(h => h.DayOfTheWeek));
        await DeleteRows<TenantBusinessHour>(tenant);
        // The hours were cached, so the count is still two after the delete.
        Assert.Equal(2, (await cache.GetHoursAsync(tenant)).Count);
        // InvalidateAsync drops the cached hours. The next read goes to PostgreSQL, where the rows
        // are gone, and returns an empty list.
        await cache.InvalidateAsync(tenant);
        Assert.Empty(await cache.GetHoursAsync(tenant));
    }

    [Fact]
    public async Task LicenseCache_ReadsALicenceThroughByTenantAndType()
    {
        var tenant = NewTenant();
        await Seed(new License { TenantCode = tenant, LicenseType = LicenseType.AI, Description = "AI" });
        await using var scope = _host.Scope();
        var cache = _host.Get<ILicenseCacheService>(scope);

        // Licences are keyed by tenant and LicenseType together.
        Assert.Equal("AI", (await cache.GetLicenseFromCache(tenant, LicenseType.AI))!.Description);
        await DeleteRows<License>(tenant);
        Assert.Equal("AI", (await cache.GetLicenseFromCache(tenant, LicenseType.AI))!.Description);
        // Lite was never seeded, so it reads as null while the AI licence is cached.
        Assert.Null(await cache.GetLicenseFromCache(tenant, LicenseType.Lite));
        Assert.True(await cache.RemoveLicenseFromCache(tenant, LicenseType.AI));
        Assert.Null(await cache.GetLicenseFromCache(tenant, LicenseType.AI));
    }

    [Fact]
    public async Task PromptCache_KeepsCallContextsAndReadsEmbeddingsThrough()
    {
        var tenant = NewTenant();
        await Seed(new Embeddings { TenantCode = tenant, Word = "hello", Embedding = new[] { 0.5f } },
            new Embeddings { TenantCode = tenant, Word = "world", Embedding = new[] { 0.25f } });
        await using var scope = _host.Scope();
        var cache = _host.Get<IPromptCacheService>(scope);
        var ttl = TimeSpan.FromMinutes(5);

        // Call contexts live only in Redis, keyed by tenant and CallRecordId, with the given
        // time-to-live.
        Assert.True(await cache.SetContext(tenant, new PromptCache { CallRecordId = "call1" }, ttl));
        Assert.Equal("call1", (await cache.GetContext(tenant, "call1"))!.CallRecordId);
        Assert.True(await cache.RemoveContext(tenant, "call1"));
        Assert.Null(await cache.GetContext(tenant, "call1"));

        // Embeddings are read through: both seeded words load from PostgreSQL and stay cached
        // after their rows are deleted.
        Assert.Equal(2, (await cache.GetAllEmbeddingsFromCache(tenant, ttl))!.Length);
        await DeleteRows<Embeddings>(tenant);
        Assert.Equal(2, (await cache.GetAllEmbeddingsFromCache(tenant, ttl))!.Length);
        // A tenant with no embeddings gives an empty array.
        Assert.Empty((await cache.GetAllEmbeddingsFromCache(NewTenant(), ttl))!);
    }

    [Fact]
    public async Task CallActivityCache_SetsGetsAndRemovesACallsMessages()
    {
        var tenant = NewTenant();
        var callId = Guid.NewGuid();
        var messages = new List<CallActivityMessage>
        {
            new() { TenantCode = tenant, CallId = callId, Content = "hello" },
            new() { TenantCode = tenant, CallId = callId, Content = "bye" }
        };
        await using var scope = _host.Scope();
        var cache = _host.Get<ICallActivityCacheService>(scope);

        // Messages are keyed by tenant and the call id in string form; every call below uses the
        // same string.
        Assert.True(await cache.SetCallActivityMessagesAsync(tenant, callId.ToString(), messages));
        // Messages are read back in the order they were set.
        Assert.Equal(new[] { "hello", "bye" }, (await cache.GetCallActivityMessagesAsync(tenant, callId.ToString())).Select(m => m.Content));
        Assert.True(await cache.RemoveCallActivityMessagesAsync(tenant, callId.ToString()));
        // After removal the read gives null, not an empty list.
        Assert.Null(await cache.GetCallActivityMessagesAsync(tenant, callId.ToString()));
    }
}
