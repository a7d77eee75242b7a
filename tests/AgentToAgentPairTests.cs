/*
 * Integration tests that check the outgoing and incoming legs of an agent-to-agent call get one
 * shared AgentToAgentPairId, for both CallRecord and CallLog rows. Each test seeds its rows
 * through one context and runs the pairing helpers in a second scope. It then reads the rows back
 * in a third scope, so the assertions check what reached the database rather than objects held in
 * memory.
 */
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Datastore.Tests;

public class AgentToAgentPairTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;

    public AgentToAgentPairTests(DatabaseFixture database) => _host = database.Host;

    /// <summary>
    /// A fresh tenant code per test, "t" plus ten hex characters of a new GUID, keeps these rows
    /// apart from rows written by other tests on the same database.
    /// </summary>
    private static string Tenant() => "t" + Guid.NewGuid().ToString("N")[..10];

    private async Task Save(params object[] entities)
    {
        // Seeding uses its own scope, so the entities this context tracks are not shared with the
        // contexts the tests open later.
        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);
        context.AddRange(entities);
        await context.SaveChangesAsync();
    }

    [Fact]
    public async Task CallRecords_BothLegsGetOnePairId()
    {
        var tenant = Tenant();
        // These three outgoing rows carry the numbers that the callee leg below has swapped. They
        // differ only in age and callee type, so the assertions show which one gets linked.
        var older = new CallRecord { TenantCode = tenant, CallDirection = "OutgoingCall", CalleeType = CalleeType.User, CalledVia = "+300", CustomerPhone = "+100", CreatedDate = DateTime.UtcNow.AddHours(-1) };
        var owner = new CallRecord { TenantCode = tenant, CallDirection = "OutgoingCall", CalleeType = CalleeType.User, CalledVia = "+300", CustomerPhone = "+100", CreatedDate = DateTime.UtcNow };
        var contactCall = new CallRecord { TenantCode = tenant, CallDirection = "OutgoingCall", CalleeType = CalleeType.Contact, CalledVia = "+300", CustomerPhone = "+100", CreatedDate = DateTime.UtcNow.AddMinutes(1) };
        await Save(older, owner, contactCall);

        var callee = new CallRecord { TenantCode = tenant, CallDirection = "IncomingCall", CalleeType = CalleeType.User, CustomerPhone = "+300", CalledVia = "+100" };
        await using (var scope = _host.Scope())
        {
            var repository = _host.Get<IEntityRepository<CallRecord>>(scope);
            // The pair id is set on the unsaved callee in memory, and AddAsync then stores it with
            // the new row.
            await AgentToAgentPairHelper.EnsureCallRecordPairIdAsync(repository, callee);
            Assert.NotNull(callee.AgentToAgentPairId);
            await repository.AddAsync(tenant, callee);
        }

        await using (var scope = _host.Scope())
        {
            var repository = _host.Get<IEntityRepository<CallRecord>>(scope);
            var records = await repository.GetAsync(tenant, r => true);
            // Only owner, the newest outgoing row with a User callee, gets the pair id. The older
            // row and the newer Contact-callee row stay unlinked.
            Assert.Equal(callee.AgentToAgentPairId, records.Single(r => r.Id == owner.Id).AgentToAgentPairId);
            Assert.Null(records.Single(r => r.Id == older.Id).AgentToAgentPairId);
            Assert.Null(records.Single(r => r.Id == contactCall.Id).AgentToAgentPairId);

            var found = await AgentToAgentPairHelper.FindCounterpartIncomingCallRecordAsync(repository, records.Single(r => r.Id == owner.Id));
            Assert.Equal(callee.Id, found.Id);

            // A contact callee is not linked, and an existing pair id is kept.
            await AgentToAgentPairHelper.EnsureCallRecordPairIdAsync(repository, contactCall);
            Assert.Null(contactCall.AgentToAgentPairId);
            var pairId = callee.AgentToAgentPairId;
            await AgentToAgentPairHelper.EnsureCallRecordPairIdAsync(repository, callee);
            Assert.Equal(pairId, callee.AgentToAgentPairId);

            // The next call's outgoing leg, processed before its own incoming leg exists, starts a new pair.
            var nextCall = new CallRecord { TenantCode = tenant, CallDirection = "OutgoingCall", CalleeType = CalleeType.User, CalledVia = "+300", CustomerPhone = "+100" };
            await AgentToAgentPairHelper.EnsureCallRecordPairIdAsync(repository, nextCall);
            Assert.NotEqual(pairId, nextCall.AgentToAgentPairId);
        }
    }

    [Fact]
    public async Task CallLogs_BothLegsGetOnePairId()
    {
        var tenant = Tenant();
        var owner = new CallLog { TenantCode = tenant, CallDirection = CallType.OutgoingCall, AgentPhone = "+100", CustomerPhone = "+300" };
        var callee = new CallLog { TenantCode = tenant, CallDirection = CallType.IncomingCall, AgentPhone = "+300", CustomerPhone = "+100" };
        await Save(owner, callee);

        await using (var scope = _host.Scope())
        {
            var repository = _host.Get<IEntityV2Repository<CallLog>>(scope);
            // With isAgentToAgent false the helper leaves the pair id unset, even though a
            // matching outgoing log exists.
            await AgentToAgentPairHelper.EnsureCallLogPairIdAsync(repository, callee, isAgentToAgent: false);
            Assert.Null(callee.AgentToAgentPairId);
            await AgentToAgentPairHelper.EnsureCallLogPairIdAsync(repository, callee, isAgentToAgent: true);
            Assert.NotNull(callee.AgentToAgentPairId);
            // Only callee's pair id is persisted here. The owner's matching id checked below must
            // therefore have been written by the helper itself.
            await repository.UpdatePartialAsync(callee, default, c => c.AgentToAgentPairId);
        }

        await using (var scope = _host.Scope())
        {
            var repository = _host.Get<IEntityV2Repository<CallLog>>(scope);
            var savedOwner = await repository.GetAsync(tenant, owner.Id);
            Assert.Equal(callee.AgentToAgentPairId, savedOwner.AgentToAgentPairId);
            Assert.Equal(callee.Id, (await AgentToAgentPairHelper.FindCounterpartIncomingCallLogAsync(repository, savedOwner)).Id);
            // A log whose agent phone matches no incoming leg yields null.
            Assert.Null(await AgentToAgentPairHelper.FindCounterpartIncomingCallLogAsync(repository, new CallLog { TenantCode = tenant, AgentPhone = "+999" }));

            var nextCall = new CallLog { TenantCode = tenant, CallDirection = CallType.OutgoingCall, AgentPhone = "+100", CustomerPhone = "+300" };
            // nextCall is never saved and has no incoming leg, so it gets a new id instead of
            // joining the existing pair.
            await AgentToAgentPairHelper.EnsureCallLogPairIdAsync(repository, nextCall, isAgentToAgent: true);
            Assert.NotEqual(callee.AgentToAgentPairId, nextCall.AgentToAgentPairId);
        }
    }
}
