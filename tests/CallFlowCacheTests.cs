/*
 * Exercises the call-flow cache service end to end on the shared test host. Each test seeds rows
 * for its own tenant in PostgreSQL through NewTenant. It then drives ICallFlowCacheService through
 * create, lookup, update and removal, checking the stored flow, its resolved capabilities and the
 * Redis key's time to live. The class fixture holds the one host for all tests and collects every
 * tenant code created, so its Dispose can clear the matching keys.
 */
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;
using CYVITIX.Service.Datastore.Postgres.Models.Licenses;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;
using Microsoft.Extensions.DependencyInjection;
using StackExchange.Redis.Extensions.Core.Abstractions;

namespace Datastore.Tests;

/// <summary>
/// The live call-flow cache on a real redis-server, resolving capabilities from PostgreSQL through the
/// user, licence and tenant caches. Keys carry the test's tenant code and are removed when done.
/// </summary>
public class CallFlowCacheTests : IClassFixture<CallFlowCacheTests.Database>
{
    /// <summary>
    /// xUnit creates this fixture once for the class and disposes it after the last test. NewTenant
    /// appends to Tenants, and Dispose reads the list once at teardown.
    /// </summary>
    public sealed class Database : IDisposable
    {
        public TestHost Host { get; } = new TestHost().EnsureCreated();
        public List<string> Tenants { get; } = new();

        public void Dispose()
        {
            // Runs before Host.Dispose because the key removal is itself a call on the host.
            Host.RemoveRedisKeys(Tenants);
            Host.Dispose();
        }
    }

    private readonly Database _db;
    private readonly TestHost _host;

    public CallFlowCacheTests(Database database)
    {
        _db = database;
        _host = database.Host;
    }

    /// <summary>
    /// Each row factory receives the generated tenant code, so callers can stamp it into their
    /// entities or, as the first test does, into an entity built outside the lambda. All rows are
    /// saved in one SaveChangesAsync on a fresh scope's context. The code is recorded for cleanup
    /// before the save, so it is still cleaned up if the save throws.
    /// </summary>
    private async Task<string> NewTenant(params Func<string, object>[] rows)
    {
        // The code is 14 characters: "flow" followed by the first ten hex digits of a GUID in "N"
        // format, which has no hyphens.
        var tenant = "flow" + Guid.NewGuid().ToString("N")[..10];
        // The list lives on the shared fixture, so the addition is made under its lock.
        lock (_db.Tenants) _db.Tenants.Add(tenant);
        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);
        context.AddRange(rows.Select(r => r(tenant)));
        await context.SaveChangesAsync();
        return tenant;
    }

    /// <summary>
    /// The timestamp is an ISO-8601 UTC string on a fixed day with the given hh:mm:ss. Durations
    /// asserted below are the seconds between two such times.
    /// </summary>
    private static FlowProgressEvent Event(string status, string time) => new() { ProgressStatus = status, Timestamp = "2024-01-01T" + time + "Z" };

    [Fact]
    public async Task CallFlowCache_CreatesTracksAndUpdatesALiveCall()
    {
        // The skip value 4 here and the bookmark limit 9 in the tenant settings reappear in the
        // resolved capabilities. The licence grants real-time transcription to the User role with
        // Read, so RttEnabled comes out true. No recording feature is licensed, so
        // CallRecordingEnabled stays false.
        var user = new User { DisplayName = "Ann Agent", LicenseType = LicenseType.AI, Role = RoleType.User, Preferences = new UserPreferences { SkipCallDurationValue = 4 } };
        var tenant = await NewTenant(
            t => { user.TenantCode = t; return user; },
            t => new License
            {
                TenantCode = t, LicenseType = LicenseType.AI,
                Features = [new Feature { Description = CallCapabilitiesResolver.FeatureNames.RealTimeTranscription, Enabled = true, RoleOperations = [new RoleOperation { RoleType = RoleType.User, OperationTypes = [OperationType.Read] }] }]
            },
            t => new TenantSettings { TenantCode = t, TenantCallSettings = new TenantCallSettings { MaxAllowedBookmarks = 9, PauseRecordingAndTranscriptForCallsOnHold = true } });
        // The call log is never saved. Its Id becomes the flow's CallRecordId, and its RemoteId is
        // the alternate lookup key.
        var callLog = new CallLog { TenantCode = tenant, RemoteId = "CA-" + tenant, UserId = user.Id, CallDirection = CallType.IncomingCall, AgentPhone = "+100", CustomerPhone = "+200" };
        var callId = callLog.Id.ToString();

        await using (var scope = _host.Scope())
        {
            var cache = _host.Get<ICallFlowCacheService>(scope);
            var created = await cache.CreateCallFlowCacheAsync(callLog, Event("in-progress", "10:00:00"));
            // Because the call is incoming, FromNumber is the customer phone. The agent name comes
            // from the user saved for this tenant.
            Assert.Equal(("Ann Agent", "+200", "in-progress"), (created.AgentName, created.FromNumber, created.ParentCallStatus));

            // A successful lookup by remote id shows that creating the flow also indexed it under
            // its RemoteId.
            var byRemoteId = await cache.GetCallFlowByRemoteIdAsync(callLog.RemoteId);
            Assert.Equal(callId, byRemoteId.CallRecordId);
            var capabilities = byRemoteId.Capabilities;
            Assert.True(capabilities.RttEnabled);
            Assert.False(capabilities.CallRecordingEnabled);
            Assert.Equal((9, 4, true), (capabilities.RemainingAllowedBookmark, capabilities.SkipCallDurationValue, capabilities.PauseRecordingAndTranscriptForCallsOnHold));
            // An initial in-progress event is enough for the call to count as answered.
            Assert.True(await cache.IsCallAnsweredAsync(tenant, callId));

            var redis = _host.Get<IRedisDatabase>(scope);
            var key = CallFlowExtensions.GetCallFlowCacheKey(tenant, callId);
            // A new flow's key is expected to live longer than three hours. After the completed
            // event and the updates below, it is expected to be cut to at most 30 minutes.
            Assert.True((await redis.Database.KeyTimeToLiveAsync(key)) > TimeSpan.FromHours(3));

            // The completed event comes 100 seconds after the in-progress one at 10:00:00, which
            // gives the duration of 100 read back below.
            Assert.NotNull(await cache.AddProgressEventAsync(byRemoteId, Event("completed", "10:01:40"), callLog.RemoteId, user.Id));
            Assert.True(await cache.UpdateMetadataAsync(byRemoteId, new Dictionary<string, object> { ["queue"] = "sales" }));
            Assert.True(await cache.UpdateMetadataAsync(byRemoteId, new Dictionary<string, object> { ["hold"] = "yes" }));
            // An empty dictionary reports no update. The two earlier calls merge their keys, since
            // the flow read back has both.
            Assert.False(await cache.UpdateMetadataAsync(byRemoteId, new Dictionary<string, object>()));
            Assert.True(await cache.UpdateAiFeaturesAsync(byRemoteId, isNeedHelp: true, recentSentiment: "Negative", recentSentimentScore: -0.5));
            Assert.True(await cache.UpdateCapabilityAsync(tenant, callId, c => c.CallListeningEnabled = true));
            Assert.True((await redis.Database.KeyTimeToLiveAsync(key)) <= TimeSpan.FromMinutes(30));

            // The flow already exists here, so this returns the stored one with every earlier
            // update applied.
            var flow = await cache.GetOrCreateCallFlowAsync(callLog);
            Assert.Equal(("completed", 100), (flow.ParentCallStatus, flow.GetCallDuration()));
            Assert.Equal(("sales", "yes"), (flow.Metadata["queue"], flow.Metadata["hold"]));
            Assert.Equal((true, "Negative", -0.5, null), (flow.IsNeedHelp, flow.RecentSentiment, flow.RecentSentimentScore, flow.RecentSummary));
            Assert.True((await cache.GetCapabilitiesAsync(tenant, callId)).CallListeningEnabled);

            // After removal, every read reports absence, and SetCapabilitiesAsync returns false
            // instead of recreating the entry.
            Assert.True(await cache.RemoveCallFlowAsync(tenant, callId));
            Assert.Null(await cache.GetCallFlowAsync(tenant, callId));
            Assert.False(await cache.IsCallInProgressAsync(tenant, callId));
            Assert.False(await cache.SetCapabilitiesAsync(tenant, callId, new CallCapabilities()));
        }
    }

    [Fact]
    public async Task CallFlowCache_GrantsNoFeatureWithoutALicence()
    {
        // This user has no licence type, and no licence or tenant settings are seeded for the
        // tenant.
        var unlicensed = new User { DisplayName = "Bo", Role = RoleType.Admin };
        var tenant = await NewTenant(t => { unlicensed.TenantCode = t; return unlicensed; });

        await using var scope = _host.Scope();
        var cache = _host.Get<ICallFlowCacheService>(scope);
        // The party flag passed in is carried into the result unchanged, as the second assertion
        // checks.
        var capabilities = await cache.ResolveCapabilitiesAsync(tenant, unlicensed.Id, partyRecordAndTranscriptCallsEnabled: false);
        Assert.False(capabilities.RttEnabled || capabilities.CallRecordingEnabled || capabilities.ContextualAIFeaturesEnabled);
        Assert.False(capabilities.PartyRecordAndTranscriptCallsEnabled);

        // With no UserId on the call log, the flow is built with null capabilities and no child
        // calls. It is still stored, since the remote-id lookup below finds it.
        // UpdateCapabilityAsync succeeds on it, so capabilities are created by that update.
        var noUser = await cache.GetOrCreateCallFlowAsync(new CallLog { TenantCode = tenant, RemoteId = "CA-" + tenant });
        Assert.Null(noUser.Capabilities);
        Assert.Empty(noUser.ChildCalls);
        Assert.True(await cache.UpdateCapabilityAsync(tenant, noUser.CallRecordId, c => c.ManualBookmarkingEnabled = true));
        Assert.True((await cache.GetCallFlowByRemoteIdAsync("CA-" + tenant)).Capabilities.ManualBookmarkingEnabled);
    }
}
