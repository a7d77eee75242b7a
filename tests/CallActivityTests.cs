/*
 * Writes call activity events through the logging service and reads them back as timelines,
 * transcripts, chat and audit views. It also uses the duration, transcript and
 * international-number helpers on those messages. The class has its own fixture, with a created
 * database, one tenant and one stored agent user, shared by its tests. Each test adds a new call,
 * so the reads for one call see only that test's messages. Writes run in one scope and reads in
 * later scopes.
 */
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

namespace Datastore.Tests;

public class CallActivityTests : IClassFixture<CallActivityTests.Database>
{
    /// <summary>
    /// Created once for the class and disposed after its last test, which also disposes the host it
    /// owns.
    /// </summary>
    public sealed class Database : IDisposable
    {
        public TestHost Host { get; } = new TestHost().EnsureCreated();
        public string Tenant { get; } = "ca-" + Guid.NewGuid().ToString("N")[..8];
        public string Agent { get; }

        public Database()
        {
            // Actor ids reference users, so the agent of these calls is a stored user.
            using var scope = Host.Scope();
            // Blocks on the add because a constructor cannot await.
            Agent = Host.Get<IEntityRepository<User>>(scope).AddAsync(Tenant, new User { TenantCode = Tenant, DisplayName = "Agent" }).GetAwaiter().GetResult().Id;
        }

        public void Dispose() => Host.Dispose();
    }

    private readonly TestHost _host;
    private readonly string _tenant;
    private readonly string _agent;

    public CallActivityTests(Database database) => (_host, _tenant, _agent) = (database.Host, database.Tenant, database.Agent);

    private async Task<Guid> NewCallAsync()
    {
        await using var scope = _host.Scope();
        var call = await _host.Get<IEntityV2Repository<CallLog>>(scope).AddAsync(_tenant, new CallLog { TenantCode = _tenant });
        return call.Id;
    }

    private async Task<List<CallActivityMessage>> ReadAsync(Func<ICallActivityService, Task<IEnumerable<CallActivityMessage>>> read)
    {
        await using var scope = _host.Scope();
        // The results are materialised before the scope is disposed.
        return (await read(_host.Get<ICallActivityService>(scope))).ToList();
    }

    [Fact]
    public async Task LoggedEvents_ReadBackAsTheCallsTimelineInOrder()
    {
        var callId = await NewCallAsync();
        await using (var scope = _host.Scope())
        {
            var log = _host.Get<ICallActivityService>(scope);
            await log.LogCallStartedAsync(callId, _tenant);
            await log.LogRingAsync(callId, _tenant);
            await log.LogAnswerAsync(callId, _tenant, _agent);
            // The first segment is not final and is stored as a TranscriptChunk; the IsFinal one
            // becomes a TranscriptFinal. Source " MIC " (padded, upper case) maps to the agent and
            // "phone" to the customer.
            await log.LogTranscriptChunksBatchAsync(callId, _tenant, new[]
            {
                new TranscriptSegment { Transcript = "Hello", Source = " MIC ", StartTime = TimeSpan.FromSeconds(1), EndTime = TimeSpan.FromSeconds(2), Confidence = 0.9 },
                new TranscriptSegment { Transcript = "Hi there", Source = "phone", IsFinal = true, StartTime = TimeSpan.FromSeconds(2), EndTime = TimeSpan.FromSeconds(4) },
            });
            await log.LogChatMessageAsync(callId, _tenant, _agent, "Customer sounds keen");
            await log.LogCallEndedAsync(callId, _tenant);
        }

        var timeline = await ReadAsync(s => s.GetTimelineAsync(callId));
        // The timeline comes back in the order the events were logged, and every row carries the
        // call's tenant.
        Assert.Equal(new[] { EventType.CallStarted, EventType.Ring, EventType.Answer, EventType.TranscriptChunk, EventType.TranscriptFinal, EventType.ChatMessage, EventType.CallEnded },
            timeline.Select(m => m.EventType));
        Assert.All(timeline, m => Assert.Equal(_tenant, m.TenantCode));

        // The Routing category holds just the ring and answer events.
        var routing = await ReadAsync(s => s.GetTimelineByCategoryAsync(callId, EventCategory.Routing));
        Assert.Equal(new[] { EventType.Ring, EventType.Answer }, routing.Select(m => m.EventType));

        var transcripts = await ReadAsync(s => s.GetTranscriptsAsync(callId));
        // Segment times come back in milliseconds, so 1 to 2 seconds becomes 1000 to 2000.
        Assert.Equal(new[] { (SpeakerChannel.Agent, ActorType.Agent, 1000, 2000), (SpeakerChannel.Customer, ActorType.Customer, 2000, 4000) },
            transcripts.Select(m => (m.Channel, m.ActorType, m.StartTimeMs.Value, m.EndTimeMs.Value)));
        // The full transcript joins the segments' text with single spaces.
        Assert.Equal("Hello Hi there", TranscriptBuilder.BuildFullTranscript(transcripts));
        Assert.Single(await ReadAsync(s => s.GetChatMessagesAsync(callId)));
    }

    [Fact]
    public async Task HoldsAreTakenOutOfTalkTime()
    {
        var callId = await NewCallAsync();
        await using (var scope = _host.Scope())
        {
            var log = _host.Get<ICallActivityService>(scope);
            await log.LogTranscriptChunkAsync(callId, _tenant, "Let me check", SpeakerChannel.Agent, 2000, 9000, isFinal: true);
            await log.LogHoldAsync(callId, _tenant, _agent, startTimeMs: 10000);
            await log.LogResumeAsync(callId, _tenant, _agent, startTimeMs: 25000);
            await log.LogTranscriptChunkAsync(callId, _tenant, "Thanks for waiting", SpeakerChannel.Customer, 26000, 65500, isFinal: true);
        }

        var timeline = await ReadAsync(s => s.GetTimelineAsync(callId));
        // The hold runs from 10,000 ms to the resume at 25,000 ms, which is 15 seconds. The talk
        // time of 48,500 ms is given as 48, so part seconds are dropped.
        Assert.Equal(15, CallDurationCalculator.CalculateHoldTime(timeline));
        // 2,000 to 65,500 ms of conversation less the 15,000 ms hold.
        Assert.Equal(48, CallDurationCalculator.CalculateTalkTime(timeline));
    }

    [Theory]
    [InlineData("+447700900123", false, "44")]
    [InlineData("+353861234567", true, "353")]
    [InlineData("+12025550100", true, "1")]
    public void InternationalCalls_AreThoseOutsideTheUK(string phone, bool international, string countryCode)
    {
        // Only the +44 number counts as domestic. The country code is the leading digits after the
        // plus, one to three of them: 44, 353 and 1.
        Assert.Equal(international, InternationalCallClassifier.IsInternationalCall(phone));
        Assert.Equal(countryCode, InternationalCallClassifier.GetCountryCode(phone));
    }

    [Fact]
    public async Task AuditTrail_HoldsOnlyTheAuditEvents()
    {
        var callId = await NewCallAsync();
        await using (var scope = _host.Scope())
        {
            var log = _host.Get<ICallActivityService>(scope);
            await log.LogCallStartedAsync(callId, _tenant);
            await log.LogAgentJoinedAsync(callId, _tenant, _agent);
            await log.LogNoteAsync(callId, _tenant, _agent, "note");
            await log.LogDispositionSetAsync(callId, _tenant, _agent, "SALE");
            await log.LogCRMSyncFailedAsync(callId, _tenant, "timeout");
        }

        var trail = await ReadAsync(s => s.GetAuditTrailAsync(callId));
        // The call start and the note are left out; only the Audit_ events logged by
        // LogAgentJoined, LogDispositionSet and LogCRMSyncFailed appear, in the order they were
        // logged.
        Assert.Equal(new[] { EventType.Audit_AgentJoined, EventType.Audit_DispositionSet, EventType.Audit_CRMSyncFailed }, trail.Select(m => m.EventType));
    }

    [Fact]
    public async Task TimelineBuilderEvents_KeepTheirEventTimes()
    {
        var callId = await NewCallAsync();
        var start = new DateTime(2024, 5, 1, 9, 0, 0, DateTimeKind.Utc);
        // The messages are added out of order, the end first, each with its own event time.
        var messages = new TimelineBuilder(callId, _tenant)
            .AddCallEnded(eventTime: start.AddMinutes(5))
            .AddCallStarted(eventTime: start)
            .AddAnswer(_agent, eventTime: start.AddSeconds(20))
            .Build();
        // They are stored straight through the repository, bypassing the logging service.
        await using (var scope = _host.Scope())
            await _host.Get<IEntityV2Repository<CallActivityMessage>>(scope).AddRangeAsync(_tenant, messages.ToArray());

        var timeline = await ReadAsync(s => s.GetTimelineAsync(callId));
        // The timeline is ordered by event time, not by the order the messages were added.
        Assert.Equal(new[] { EventType.CallStarted, EventType.Answer, EventType.CallEnded }, timeline.Select(m => m.EventType));
    }

    [Fact]
    public async Task Reactions_AreKeptOncePerAgentAndRepliesTakeTheParentsVisibility()
    {
        // One scope per call, as one request each: the repository's reads are untracked, so a
        // scope that already tracks the message cannot update it again.
        async Task<CallActivityMessage> Do(Func<ICallActivityService, Task<CallActivityMessage>> work)
        {
            await using var scope = _host.Scope();
            return await work(_host.Get<ICallActivityService>(scope));
        }

        var callId = await NewCallAsync();
        var parentId = (await Do(s => s.LogChatMessageAsync(callId, _tenant, _agent, "Offer the upgrade?", MessageVisibility.Supervisor))).Id;
        // The same agent reacting "+1" twice leaves one reaction.
        await Do(s => s.AddReactionAsync(parentId, _agent, "+1"));
        await Do(s => s.AddReactionAsync(parentId, _agent, "+1"));
        // agent-3's reaction is added and then removed, leaving only the agent's.
        await Do(s => s.AddReactionAsync(parentId, "agent-3", "+1"));
        await Do(s => s.RemoveReactionAsync(parentId, "agent-3", "+1"));
        // The reply passes no visibility and still ends up Supervisor, like its parent.
        await Do(s => s.ReplyToMessageAsync(parentId, callId, _tenant, _agent, "Yes"));
        // A reply under another tenant code does not find the parent and throws
        // KeyNotFoundException.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => Do(s => s.ReplyToMessageAsync(parentId, callId, "other-tenant", _agent, "No")));

        var chat = await ReadAsync(s => s.GetChatMessagesAsync(callId));
        // Reactions are stored as "userId:reaction" strings.
        Assert.Equal(new[] { $"{_agent}:+1" }, chat.Single(m => m.Id == parentId).Reactions);
        Assert.Equal(MessageVisibility.Supervisor, chat.Single(m => m.ParentMessageId == parentId).Visibility);
    }
}
