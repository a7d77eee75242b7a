/*
 * Records and reads a per-call activity timeline made of CallActivityMessage rows. Each
 * single-event Log method fixes the category, event type and actor for one kind of call event,
 * optionally builds a content string, and delegates to CreateActivityAsync, which creates one
 * message and adds it through the tenant-scoped repository. Transcript batches skip that path:
 * they build many messages in memory and add them in one AddRangeAsync call. Query methods read
 * the repository's context directly, filter by call id, category and the deleted flag, and order
 * by CreatedDate. Reaction and reply methods first load an existing message and throw
 * KeyNotFoundException when it is absent.
 */
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;

using Microsoft.EntityFrameworkCore;
namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog;

/// <summary>
/// Holds no per-call state of its own; everything lives in the repository. Nothing here checks the
/// order of events, so a call can be given, for example, a Hold after a CallEnded.
/// </summary>
public class CallActivityService(
    IEntityV2Repository<CallActivityMessage> repository,
    ILogger<CallActivityService> logger) : ICallActivityService
{
    /// <summary>
    /// Serves as the write path (AddAsync, AddRangeAsync, UpdateAsync, mostly keyed by tenant code)
    /// and as the source of the context that every query method reads.
    /// </summary>
    private readonly IEntityV2Repository<CallActivityMessage> _repository = repository;
    private readonly ILogger<CallActivityService> _logger = logger;

    /// <summary>
    /// Shared builder behind every single-message Log method. Omitted options fall back to Unknown
    /// channel, Info severity and Agent visibility; null times, scores and ids stay null on the
    /// entity. The returned object is the same instance that was passed to AddAsync, so anything
    /// the repository sets on it during the add is visible to the caller.
    /// </summary>
    public async Task<CallActivityMessage> CreateActivityAsync(
        Guid callId,
        string tenantCode,
        EventCategory category,
        EventType eventType,
        ActorType actorType,
        string? actorAgentId = null,
        string? content = null,
        SpeakerChannel channel = SpeakerChannel.Unknown,
        int? startTimeMs = null,
        int? endTimeMs = null,
        double? confidenceScore = null,
        MessageSeverity severity = MessageSeverity.Info,
        MessageVisibility visibility = MessageVisibility.Agent,
        Guid? bookmarkEventId = null,
        CancellationToken cancellationToken = default)
    {
        // Members not assigned here, such as the id, CreatedDate, Reactions, ParentMessageId and
        // the deleted flag, keep whatever defaults the entity gives them.
        var message = new CallActivityMessage
        {
            CallId = callId,
            TenantCode = tenantCode,
            EventCategory = category,
            EventType = eventType,
            ActorType = actorType,
            ActorAgentId = actorAgentId,
            Content = content,
            Channel = channel,
            StartTimeMs = startTimeMs,
            EndTimeMs = endTimeMs,
            ConfidenceScore = confidenceScore,
            Severity = severity,
            Visibility = visibility,
            BookmarkEventId = bookmarkEventId
        };
        // The tenant code goes both onto the entity and to the repository call. If the add throws,
        // the exception propagates and no message is returned.
        await _repository.AddAsync(tenantCode, message, cancellationToken);
        return message;
    }

    // === CALL LIFECYCLE (1:xx) ===
    public Task<CallActivityMessage> LogCallStartedAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.CallStarted, ActorType.System, content: "Call started", cancellationToken: cancellationToken);

    /// <summary>
    /// Only a null reason is replaced by "Call ended"; an empty string is stored as it is, because
    /// ?? tests only for null.
    /// </summary>
    public Task<CallActivityMessage> LogCallEndedAsync(Guid callId, string tenantCode, string? reason = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.CallEnded, ActorType.System, content: reason ?? "Call ended", cancellationToken: cancellationToken);

    /// <summary>
    /// The one lifecycle event raised to Critical; the error text becomes the content unchanged.
    /// </summary>
    public Task<CallActivityMessage> LogCallFailedAsync(Guid callId, string tenantCode, string errorMessage, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.CallFailed, ActorType.System, content: errorMessage, severity: MessageSeverity.Critical, cancellationToken: cancellationToken);

    // === RINGING/ANSWERING (2:xx) ===
    public Task<CallActivityMessage> LogRingAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Ring, ActorType.System, cancellationToken: cancellationToken);

    /// <summary>
    /// The actor is Agent even when agentId is null, which leaves an Agent-typed row with no
    /// ActorAgentId.
    /// </summary>
    public Task<CallActivityMessage> LogAnswerAsync(Guid callId, string tenantCode, string? agentId = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Answer, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    /// <summary>
    /// startTimeMs fills StartTimeMs only; EndTimeMs stays null, so a hold span can be rebuilt only
    /// by pairing it with a later Resume row.
    /// </summary>
    public Task<CallActivityMessage> LogHoldAsync(Guid callId, string tenantCode, string? agentId = null, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Hold, ActorType.Agent, actorAgentId: agentId, startTimeMs: startTimeMs, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogResumeAsync(Guid callId, string tenantCode, string? agentId = null, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Resume, ActorType.Agent, actorAgentId: agentId, startTimeMs: startTimeMs, cancellationToken: cancellationToken);

    /// <summary>
    /// The target agent and transfer type survive only inside the content text. For toAgentId "a2"
    /// the content reads "Transferred to a2 (X)", where X is the enum member's name; fromAgentId is
    /// the recorded actor.
    /// </summary>
    public Task<CallActivityMessage> LogTransferAsync(Guid callId, string tenantCode, string fromAgentId, string toAgentId, TransferType transferType, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Transfer, ActorType.Agent, actorAgentId: fromAgentId, content: $"Transferred to {toAgentId} ({transferType})", cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogBusyAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Busy, ActorType.System, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogNoAnswerAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.NoAnswer, ActorType.System, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogVoicemailAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.Voicemail, ActorType.System, cancellationToken: cancellationToken);

    // === QUEUE (2:xx) ===
    public Task<CallActivityMessage> LogQueueEnterAsync(Guid callId, string tenantCode, string queueName, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.QueueEnter, ActorType.System, content: "Entered queue: " + queueName, cancellationToken: cancellationToken);

    /// <summary>
    /// The wait time is kept only as text. For queue "billing" and 45 seconds the content is
    /// "Exited queue: billing (waited 45s)".
    /// </summary>
    public Task<CallActivityMessage> LogQueueExitAsync(Guid callId, string tenantCode, string queueName, int waitTimeSeconds, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Routing, EventType.QueueExit, ActorType.System, content: $"Exited queue: {queueName} (waited {waitTimeSeconds}s)", cancellationToken: cancellationToken);

    // === RECORDING (3:xx) ===
    public Task<CallActivityMessage> LogRecordingStartedAsync(Guid callId, string tenantCode, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.RecordingStarted, ActorType.System, startTimeMs: startTimeMs, cancellationToken: cancellationToken);

    /// <summary>
    /// The stop time is passed as startTimeMs and stored in StartTimeMs, not EndTimeMs, the same as
    /// for RecordingStarted.
    /// </summary>
    public Task<CallActivityMessage> LogRecordingStoppedAsync(Guid callId, string tenantCode, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.RecordingStopped, ActorType.System, startTimeMs: startTimeMs, cancellationToken: cancellationToken);

    /// <summary>
    /// Pause, resume, mute and unmute require an agent id and are recorded with an Agent actor.
    /// </summary>
    public Task<CallActivityMessage> LogRecordingPausedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.RecordingPaused, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogRecordingResumedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.RecordingResumed, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogMuteAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.Mute, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogUnmuteAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Media, EventType.Unmute, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    // === TRANSCRIPT (4:xx) ===
    public Task<CallActivityMessage> LogTranscriptChunkAsync(
        Guid callId,
        string tenantCode,
        string content,
        SpeakerChannel channel,
        int startTimeMs,
        int endTimeMs,
        bool isFinal = false,
        double? confidenceScore = null,
        CancellationToken cancellationToken = default)
    {
        // LogTranscriptFinalAsync relies on this switch; it differs from a chunk only in the event
        // type.
        var eventType = isFinal ? EventType.TranscriptFinal : EventType.TranscriptChunk;
        // Any channel other than Agent, including Unknown, is attributed to a Customer actor.
        ActorType actorType = channel == SpeakerChannel.Agent ? ActorType.Agent : ActorType.Customer;

        // Severity and visibility are passed explicitly with the same values as
        // CreateActivityAsync's defaults, so changing those defaults does not affect transcripts
        // logged here.
        return CreateActivityAsync(
            callId, tenantCode, EventCategory.Transcript, eventType, actorType,
            content: content, channel: channel, startTimeMs: startTimeMs, endTimeMs: endTimeMs,
            confidenceScore: confidenceScore, severity: MessageSeverity.Info, visibility: MessageVisibility.Agent,
            cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Passes isFinal by name in its own position, which allows confidenceScore to follow
    /// positionally.
    /// </summary>
    public Task<CallActivityMessage> LogTranscriptFinalAsync(
        Guid callId,
        string tenantCode,
        string content,
        SpeakerChannel channel,
        int startTimeMs,
        int endTimeMs,
        double? confidenceScore = null,
        CancellationToken cancellationToken = default)
        => LogTranscriptChunkAsync(callId, tenantCode, content, channel, startTimeMs, endTimeMs, isFinal: true, confidenceScore, cancellationToken);

    /// <summary>
    /// Enumerates chunks once, builds every message in memory, then adds them all in a single
    /// repository call. An empty input still makes that call with an empty array and returns an
    /// empty list. A failure partway through the loop adds nothing, because nothing is written
    /// until after the loop.
    /// </summary>
    public async Task<IEnumerable<CallActivityMessage>> LogTranscriptChunksBatchAsync(
        Guid callId,
        string tenantCode,
        IEnumerable<CYVITIX.Service.Base.Models.TranscriptSegment> chunks,
        CancellationToken cancellationToken = default)
    {
        var messages = new List<CallActivityMessage>();
        foreach (var chunk in chunks)
        {
            // IsFinal on the segment selects TranscriptFinal over TranscriptChunk, the same rule
            // LogTranscriptChunkAsync applies.
            var eventType = chunk.IsFinal ? EventType.TranscriptFinal : EventType.TranscriptChunk;
            // Parse source to SpeakerChannel
            SpeakerChannel channel;
            // Trimming and mapping null to empty let " Mic " match, while a null or blank source
            // falls through to Unknown.
            var source = chunk.Source?.Trim() ?? string.Empty;
            // Comparisons ignore case: "mic" or "agent" means the agent side, and "phone" or
            // "customer" means the customer side. Any other value gives Unknown.
            if (source.Equals("mic", StringComparison.OrdinalIgnoreCase) || 
                source.Equals("agent", StringComparison.OrdinalIgnoreCase))
                channel = SpeakerChannel.Agent;
            else if (source.Equals("phone", StringComparison.OrdinalIgnoreCase) || 
                     source.Equals("customer", StringComparison.OrdinalIgnoreCase))
                channel = SpeakerChannel.Customer;
            else
                channel = SpeakerChannel.Unknown;

            // Repeats the rule from LogTranscriptChunkAsync: an Unknown source is still attributed
            // to a Customer actor.
            ActorType actorType = channel == SpeakerChannel.Agent ? ActorType.Agent : ActorType.Customer;

            // Unlike CreateActivityAsync, this copies CreatedDate from the segment, so the
            // timeline queries order batch rows by the segment's time. Severity, visibility and
            // the actor id are not set and keep the entity defaults. The casts truncate fractional
            // milliseconds: 1.2345 s becomes 1234. A span beyond the int range, about 24.8 days,
            // does not fit.
            var activityMessage = new CallActivityMessage
            { 
                CallId = callId,
                TenantCode = tenantCode,
                EventCategory = EventCategory.Transcript,
                EventType = eventType,
                ActorType = actorType,
                Content = chunk.Transcript,
                Channel = channel,
                StartTimeMs = (int)chunk.StartTime.TotalMilliseconds,
                EndTimeMs = (int)chunk.EndTime.TotalMilliseconds,
                ConfidenceScore = chunk.Confidence,
                CreatedDate = chunk.CreatedDate
            };
            
            // Messages keep the input order; that order has no effect on query order, which comes
            // from CreatedDate.
            messages.Add(activityMessage);
        }
        // All messages go to the repository in one call, and the returned list holds the same
        // instances that were handed over.
        await _repository.AddRangeAsync(tenantCode, messages.ToArray(), null, cancellationToken);
        return messages;
    }

    // === CHAT (5:xx) ===
    public Task<CallActivityMessage> LogChatMessageAsync(
        Guid callId,
        string tenantCode,
        string agentId,
        string content,
        MessageVisibility visibility = MessageVisibility.Team,
        CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Chat, EventType.ChatMessage, ActorType.Agent, actorAgentId: agentId, content: content, visibility: visibility, cancellationToken: cancellationToken);

    /// <summary>
    /// Stored with a Supervisor actor, the supervisor id in ActorAgentId and Supervisor visibility.
    /// The recipient exists only as a content prefix: for toAgentId "a2" and text "slow down", the
    /// content is "[To a2] slow down".
    /// </summary>
    public Task<CallActivityMessage> LogWhisperAsync(Guid callId, string tenantCode, string supervisorId, string toAgentId, string content, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Chat, EventType.Whisper, ActorType.Supervisor, actorAgentId: supervisorId, content: "[To " + toAgentId + "] " + content, startTimeMs: startTimeMs, visibility: MessageVisibility.Supervisor, cancellationToken: cancellationToken);

    /// <summary>
    /// Notes default to Agent visibility, while chat messages default to Team.
    /// </summary>
    public Task<CallActivityMessage> LogNoteAsync(Guid callId, string tenantCode, string agentId, string content, MessageVisibility visibility = MessageVisibility.Agent, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Chat, EventType.Note, ActorType.Agent, actorAgentId: agentId, content: content, visibility: visibility, cancellationToken: cancellationToken);

    // === BOOKMARKS (6:xx) ===
    public Task<CallActivityMessage> LogManualBookmarkAsync(Guid callId, string tenantCode, string agentId, Guid? bookmarkEventId = null, string? description = null, int? atTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Bookmark, EventType.ManualBookmark, ActorType.Agent, actorAgentId: agentId, content: description, startTimeMs: atTimeMs, bookmarkEventId: bookmarkEventId, cancellationToken: cancellationToken);

    /// <summary>
    /// Rule bookmarks require the bookmark event id and are attributed to an AI actor. The matched
    /// text becomes the content, and the channel, time and score carry over as given.
    /// </summary>
    public Task<CallActivityMessage> LogRuleBookmarkAsync(
        Guid callId,
        string tenantCode,
        Guid bookmarkEventId,
        string matchedText,
        SpeakerChannel channel = SpeakerChannel.Unknown,
        int? startTimeMs = null,
        double? confidenceScore = null,
        CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.Bookmark, EventType.RuleBookmark, ActorType.AI, content: matchedText, channel: channel, startTimeMs: startTimeMs, confidenceScore: confidenceScore, bookmarkEventId: bookmarkEventId, cancellationToken: cancellationToken);

    // === AI ANALYSIS (7:xx) ===
    public Task<CallActivityMessage> LogAISummaryAsync(Guid callId, string tenantCode, string content, double? confidenceScore = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_Summary, ActorType.AI, content: content, confidenceScore: confidenceScore, cancellationToken: cancellationToken);

    /// <summary>
    /// The content shows the score to two decimals in the current culture; for "negative" and -0.6
    /// it is "negative (-0.60)". With no confidence supplied, the confidence is the absolute score,
    /// 0.6 here.
    /// </summary>
    public Task<CallActivityMessage> LogAISentimentAsync(Guid callId, string tenantCode, string sentiment, double score, double? confidenceScore = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_Sentiment, ActorType.AI, content: $"{sentiment} ({score:F2})", confidenceScore: confidenceScore ?? Math.Abs(score), cancellationToken: cancellationToken);

    /// <summary>
    /// The topic string is stored unchanged as the content.
    /// </summary>
    public Task<CallActivityMessage> LogAITopicAsync(Guid callId, string tenantCode, string topic, double? confidenceScore = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_Topic, ActorType.AI, content: topic, confidenceScore: confidenceScore, cancellationToken: cancellationToken);

    /// <summary>
    /// A tip is the only AI event whose severity the caller can raise.
    /// </summary>
    public Task<CallActivityMessage> LogAITipAsync(Guid callId, string tenantCode, string tipContent, MessageSeverity severity = MessageSeverity.Info, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_Tip, ActorType.AI, content: tipContent, severity: severity, startTimeMs: startTimeMs, cancellationToken: cancellationToken);

    /// <summary>
    /// Links the suggested step to a bookmark event when an id is given; no time offset is
    /// recorded.
    /// </summary>
    public Task<CallActivityMessage> LogAINextStepAsync(Guid callId, string tenantCode, string content, Guid? bookmarkEventId = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_NextStep, ActorType.AI, content: content, bookmarkEventId: bookmarkEventId, cancellationToken: cancellationToken);

    /// <summary>
    /// Records the question with an optional time offset and bookmark link.
    /// </summary>
    public Task<CallActivityMessage> LogAIQuestionAsync(Guid callId, string tenantCode, string question, Guid? bookmarkEventId = null, int? startTimeMs = null, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.AI, EventType.AI_Question, ActorType.AI, content: question, startTimeMs: startTimeMs, bookmarkEventId: bookmarkEventId, cancellationToken: cancellationToken);

    // === CUSTOMER & AGENT (1:xx) ===
    public Task<CallActivityMessage> LogPartyChangedAsync(Guid callId, string tenantCode, string? agentId, string? oldPartyId, string newPartyId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_PartyChanged, agentId != null ? ActorType.Agent : ActorType.System, actorAgentId: agentId, content: "Party changed from " + (oldPartyId ?? "none") + " to " + newPartyId, cancellationToken: cancellationToken);

    /// <summary>
    /// Join and leave rows have no content; the event type and agent id carry all the meaning.
    /// </summary>
    public Task<CallActivityMessage> LogAgentJoinedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_AgentJoined, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogAgentLeftAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_AgentLeft, ActorType.Agent, actorAgentId: agentId, cancellationToken: cancellationToken);

    /// <summary>
    /// Supervisor presence uses the Supervisor actor, with the supervisor's id stored in
    /// ActorAgentId.
    /// </summary>
    public Task<CallActivityMessage> LogSupervisorJoinedAsync(Guid callId, string tenantCode, string supervisorId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_SupervisorJoined, ActorType.Supervisor, actorAgentId: supervisorId, cancellationToken: cancellationToken);

    public Task<CallActivityMessage> LogSupervisorLeftAsync(Guid callId, string tenantCode, string supervisorId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_SupervisorLeft, ActorType.Supervisor, actorAgentId: supervisorId, cancellationToken: cancellationToken);

    /// <summary>
    /// The disposition code is stored raw as the content.
    /// </summary>
    public Task<CallActivityMessage> LogDispositionSetAsync(Guid callId, string tenantCode, string agentId, string dispositionCode, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_DispositionSet, ActorType.Agent, actorAgentId: agentId, content: dispositionCode, cancellationToken: cancellationToken);

    /// <summary>
    /// For "open" to "closed" the content reads "Changed from open to closed"; the old and new
    /// values exist only in this text.
    /// </summary>
    public Task<CallActivityMessage> LogDispositionChangedAsync(Guid callId, string tenantCode, string agentId, string oldDisposition, string newDisposition, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_DispositionChanged, ActorType.Agent, actorAgentId: agentId, content: "Changed from " + oldDisposition + " to " + newDisposition, cancellationToken: cancellationToken);

    // === CRM (1:xx) ===
    public Task<CallActivityMessage> LogCRMSyncedAsync(Guid callId, string tenantCode, string crmObjectType, string crmObjectId, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_CRMSynced, ActorType.System, content: "Synced to " + crmObjectType + ": " + crmObjectId, cancellationToken: cancellationToken);

    /// <summary>
    /// A CRM sync failure is logged at Warning, below the Critical used for a failed call.
    /// </summary>
    public Task<CallActivityMessage> LogCRMSyncFailedAsync(Guid callId, string tenantCode, string errorMessage, CancellationToken cancellationToken = default)
        => CreateActivityAsync(callId, tenantCode, EventCategory.System, EventType.Audit_CRMSyncFailed, ActorType.System, content: errorMessage, severity: MessageSeverity.Warning, cancellationToken: cancellationToken);

    // === QUERIES ===
    public async Task<IEnumerable<CallActivityMessage>> GetTimelineAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Bypasses the repository's own query methods and filters only by call id and the deleted
        // flag. Results are ordered by CreatedDate and fully loaded into a list before returning.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetTimelineByCategoryAsync(Guid callId, EventCategory category, CancellationToken cancellationToken = default)
    {
        // The same query as the full timeline, narrowed to one category; the fixed-category
        // methods below are specific cases of it.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == category && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetTranscriptsAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Includes both TranscriptChunk and TranscriptFinal rows. Batch rows sort by the segment's
        // own CreatedDate.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == EventCategory.Transcript && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetChatMessagesAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Includes chat messages, whispers, notes and replies, since all of them use the Chat
        // category, whatever their visibility.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == EventCategory.Chat && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetAuditTrailAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // The "Audit_" prefix test runs on the enum's name, so an audit event type renamed without
        // that prefix drops out of this trail. The names are matched here, not in the query, since
        // the provider cannot translate ToString on the enum column.
        var auditTypes = Enum.GetValues<EventType>().Where(t => t.ToString().StartsWith("Audit_")).ToList();
        // Also requires the System category, so an Audit_ type stored under any other category is
        // excluded; the list of values becomes a membership test in the query.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == EventCategory.System && auditTypes.Contains(m.EventType) && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetAIEventsAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Returns every AI event type, such as summaries, sentiment, topics, tips, next steps and
        // questions, in creation order.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == EventCategory.AI && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<CallActivityMessage>> GetBookmarkEventsAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Returns both manual and rule bookmarks.
        return await _repository.GetContext().CallActivityMessages
            .Where(m => m.CallId == callId && m.EventCategory == EventCategory.Bookmark && !m.IsDeleted)
            .OrderBy(m => m.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<CallActivityMessage> AddReactionAsync(Guid messageId, string agentId, string emoji, CancellationToken cancellationToken = default)
    {
        // Looks the message up by id alone, with no tenant code.
        var message = await _repository.GetFirstOrDefaultByIdAsync(messageId, cancellationToken);
        if (message == null)
            throw new KeyNotFoundException($"Message {messageId} not found");

        // Creates an empty collection the first time, so the Contains and Add below always have
        // something to work on.
        message.Reactions ??= [];
        // A reaction is stored as the text "agent:emoji"; agent "a7" with emoji "x" gives "a7:x".
        var reactionKey = $"{agentId}:{emoji}";
        // An identical key that is already present makes this a no-op with no update call, so
        // repeating the same reaction leaves one entry.
        if (!message.Reactions.Contains(reactionKey))
        {
            message.Reactions.Add(reactionKey);
            await _repository.UpdateAsync(message, cancellationToken);
        }

        return message;
    }

    public async Task<CallActivityMessage> RemoveReactionAsync(Guid messageId, string agentId, string emoji, CancellationToken cancellationToken = default)
    {
        // Uses the same id-only lookup as AddReactionAsync, and throws in the same way when
        // nothing is found.
        var message = await _repository.GetFirstOrDefaultByIdAsync(messageId, cancellationToken);
        if (message == null)
            throw new KeyNotFoundException($"Message {messageId} not found");

        // With no reaction collection there is nothing to remove, and no update is made.
        if (message.Reactions != null)
        {
            var reactionKey = $"{agentId}:{emoji}";
            message.Reactions.Remove(reactionKey);
            // The update runs even when the key was absent, because the result of Remove is not
            // checked; a missing reaction is not an error.
            await _repository.UpdateAsync(message, cancellationToken);
        }

        return message;
    }

    public async Task<CallActivityMessage> ReplyToMessageAsync(Guid parentMessageId, Guid callId, string tenantCode, string agentId, string content, CancellationToken cancellationToken = default)
    {
        // The parent is looked up within the given tenant, so a parent id that exists only under
        // another tenant also gives KeyNotFoundException.
        var parentMessage = await _repository.GetFirstOrDefaultAsync(tenantCode, m => m.Id == parentMessageId, cancellationToken);
        if (parentMessage == null)
            throw new KeyNotFoundException($"Parent message {parentMessageId} not found");

        // Built directly rather than through CreateActivityAsync, because that method takes no
        // parent id. The reply copies the parent's visibility, but its call id comes from the
        // parameter and is not compared with the parent's. It is always a Chat ChatMessage,
        // whatever the parent's category.
        var reply = new CallActivityMessage
        {
            CallId = callId,
            TenantCode = tenantCode,
            EventCategory = EventCategory.Chat,
            EventType = EventType.ChatMessage,
            ActorType = ActorType.Agent,
            ActorAgentId = agentId,
            Content = content,
            ParentMessageId = parentMessageId,
            Visibility = parentMessage.Visibility
        };

        // Added through the same AddAsync path as single Log events, with CreatedDate left to the
        // entity default.
        await _repository.AddAsync(tenantCode, reply, cancellationToken);

        return reply;
    }
}
