/*
 * Declares how a call's activity is written and read back as CallActivityMessage entries.
 * CreateActivityAsync accepts every field: category, event type, actor, channel, time range,
 * confidence, severity, visibility and bookmark link. The many Log methods are narrower entry
 * points grouped by telecom, transcription, communication, bookmark, AI and state events, each
 * fixing which fields a caller must supply. Query methods read activity back by callId, and
 * reaction and reply methods act on an existing message.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Base.Models;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog;

/// <summary>
/// CreateActivityAsync and every Log method take a call Guid plus tenantCode. The query methods
/// take only callId, and the reaction methods address a message by its own Guid instead of a call.
/// </summary>
public interface ICallActivityService
{
    /// <summary>
    /// Creates a Call Activity Message with all comprehensive event data.
    /// This captures everything that happened during a call timeline.
    /// </summary>
    Task<CallActivityMessage> CreateActivityAsync(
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
        CancellationToken cancellationToken = default);

    // ==================== TELECOM EVENTS ====================

    Task<CallActivityMessage> LogCallStartedAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default);
    /// <summary>
    /// The reason is optional and defaults to null, so an end can be logged without one; by
    /// contrast, LogCallFailedAsync requires its error message.
    /// </summary>
    Task<CallActivityMessage> LogCallEndedAsync(Guid callId, string tenantCode, string? reason = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// errorMessage is a non-nullable string with no default, so every failure entry must carry
    /// some text.
    /// </summary>
    Task<CallActivityMessage> LogCallFailedAsync(Guid callId, string tenantCode, string errorMessage, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogRingAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default);
    /// <summary>
    /// agentId is optional, so an answer can be logged with no agent attached.
    /// </summary>
    Task<CallActivityMessage> LogAnswerAsync(Guid callId, string tenantCode, string? agentId = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Hold and resume take an optional agent and an optional startTimeMs; if that value is in
    /// milliseconds as named, an int reaches at most 2,147,483,647, about 24.8 days.
    /// </summary>
    Task<CallActivityMessage> LogHoldAsync(Guid callId, string tenantCode, string? agentId = null, int? startTimeMs = null, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogResumeAsync(Guid callId, string tenantCode, string? agentId = null, int? startTimeMs = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Both agent IDs are required non-nullable strings, and TransferType has no default, so a
    /// transfer cannot be logged without source, target and kind.
    /// </summary>
    Task<CallActivityMessage> LogTransferAsync(Guid callId, string tenantCode, string fromAgentId, string toAgentId, TransferType transferType, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogBusyAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogNoAnswerAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogVoicemailAsync(Guid callId, string tenantCode, CancellationToken cancellationToken = default);
    /// <summary>
    /// Queue entry and exit both name the queue as a required string.
    /// </summary>
    Task<CallActivityMessage> LogQueueEnterAsync(Guid callId, string tenantCode, string queueName, CancellationToken cancellationToken = default);
    /// <summary>
    /// Wait time is passed as whole seconds, a different unit from the millisecond-named offsets
    /// used elsewhere in this interface.
    /// </summary>
    Task<CallActivityMessage> LogQueueExitAsync(Guid callId, string tenantCode, string queueName, int waitTimeSeconds, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogRecordingStartedAsync(Guid callId, string tenantCode, int? startTimeMs = null, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogRecordingStoppedAsync(Guid callId, string tenantCode, int? startTimeMs = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike recording start and stop, pausing and resuming recording require an agentId and take
    /// no time offset.
    /// </summary>
    Task<CallActivityMessage> LogRecordingPausedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogRecordingResumedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogMuteAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogUnmuteAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);

    // ==================== TRANSCRIPTION EVENTS ====================

    Task<CallActivityMessage> LogTranscriptChunkAsync(Guid callId, string tenantCode, string content, SpeakerChannel channel, int startTimeMs, int endTimeMs, bool isFinal = false, double? confidenceScore = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike LogTranscriptChunkAsync there is no isFinal flag here; both require start and end
    /// times as non-nullable ints, while confidence stays optional.
    /// </summary>
    Task<CallActivityMessage> LogTranscriptFinalAsync(Guid callId, string tenantCode, string content, SpeakerChannel channel, int startTimeMs, int endTimeMs, double? confidenceScore = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes a sequence of TranscriptSegment objects instead of per-field arguments and returns a
    /// sequence of messages rather than one; no channel or time is passed separately.
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> LogTranscriptChunksBatchAsync(Guid callId, string tenantCode, IEnumerable<TranscriptSegment> chunks, CancellationToken cancellationToken = default);

    // ==================== COMMUNICATION EVENTS ====================

    Task<CallActivityMessage> LogChatMessageAsync(Guid callId, string tenantCode, string agentId, string content, MessageVisibility visibility = MessageVisibility.Team, CancellationToken cancellationToken = default);
    /// <summary>
    /// A whisper names both the supervisor who sends it and the agent it is for; the optional
    /// startTimeMs places it in the call.
    /// </summary>
    Task<CallActivityMessage> LogWhisperAsync(Guid callId, string tenantCode, string supervisorId, string toAgentId, string content, int? startTimeMs = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Notes default to MessageVisibility.Agent, whereas chat messages default to Team, so an
    /// unspecified visibility differs between the two.
    /// </summary>
    Task<CallActivityMessage> LogNoteAsync(Guid callId, string tenantCode, string agentId, string content, MessageVisibility visibility = MessageVisibility.Agent, CancellationToken cancellationToken = default);

    // ==================== EVENTING EVENTS ====================

    Task<CallActivityMessage> LogManualBookmarkAsync(Guid callId, string tenantCode, string agentId, Guid? bookmarkEventId = null, string? description = null, int? atTimeMs = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Here the bookmarkEventId and matched text are required, while the manual form above takes an
    /// optional bookmark and description; channel defaults to Unknown, as in CreateActivityAsync.
    /// </summary>
    Task<CallActivityMessage> LogRuleBookmarkAsync(Guid callId, string tenantCode, Guid bookmarkEventId, string matchedText, SpeakerChannel channel = SpeakerChannel.Unknown, int? startTimeMs = null, double? confidenceScore = null, CancellationToken cancellationToken = default);

    // ==================== AI EVENTS ====================

    Task<CallActivityMessage> LogAISummaryAsync(Guid callId, string tenantCode, string content, double? confidenceScore = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// score is required and separate from the optional confidenceScore; the interface states no
    /// range for it.
    /// </summary>
    Task<CallActivityMessage> LogAISentimentAsync(Guid callId, string tenantCode, string sentiment, double score, double? confidenceScore = null, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogAITopicAsync(Guid callId, string tenantCode, string topic, double? confidenceScore = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Severity defaults to Info, the same default CreateActivityAsync uses, so tips are
    /// informational unless the caller raises them.
    /// </summary>
    Task<CallActivityMessage> LogAITipAsync(Guid callId, string tenantCode, string tipContent, MessageSeverity severity = MessageSeverity.Info, int? startTimeMs = null, CancellationToken cancellationToken = default);
    /// <summary>
    /// Next steps and questions may point at a bookmark event through the optional bookmarkEventId.
    /// </summary>
    Task<CallActivityMessage> LogAINextStepAsync(Guid callId, string tenantCode, string content, Guid? bookmarkEventId = null, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogAIQuestionAsync(Guid callId, string tenantCode, string question, Guid? bookmarkEventId = null, int? startTimeMs = null, CancellationToken cancellationToken = default);

    // ==================== STATE & SYSTEM EVENTS ====================

    Task<CallActivityMessage> LogPartyChangedAsync(Guid callId, string tenantCode, string agentId, string? oldPartyId, string newPartyId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Joined and left come as separate methods for agents and for supervisors, each needing only
    /// that one person's ID.
    /// </summary>
    Task<CallActivityMessage> LogAgentJoinedAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogAgentLeftAsync(Guid callId, string tenantCode, string agentId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogSupervisorJoinedAsync(Guid callId, string tenantCode, string supervisorId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogSupervisorLeftAsync(Guid callId, string tenantCode, string supervisorId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Setting a disposition requires its code; a later change goes through
    /// LogDispositionChangedAsync.
    /// </summary>
    Task<CallActivityMessage> LogDispositionSetAsync(Guid callId, string tenantCode, string agentId, string dispositionCode, CancellationToken cancellationToken = default);
    /// <summary>
    /// The old disposition is nullable while the new one is required, the same shape as the party
    /// change above.
    /// </summary>
    Task<CallActivityMessage> LogDispositionChangedAsync(Guid callId, string tenantCode, string agentId, string? oldDisposition, string newDisposition, CancellationToken cancellationToken = default);
    /// <summary>
    /// A successful sync records which CRM object it touched by type and ID, both required.
    /// </summary>
    Task<CallActivityMessage> LogCRMSyncedAsync(Guid callId, string tenantCode, string crmObjectType, string crmObjectId, CancellationToken cancellationToken = default);
    Task<CallActivityMessage> LogCRMSyncFailedAsync(Guid callId, string tenantCode, string errorMessage, CancellationToken cancellationToken = default);

    // ==================== QUERY METHODS ====================

    /// <summary>
    /// Gets the complete timeline of events for a call, ordered by timestamp.
    /// This is the "unified view" that shows everything that happened.
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetTimelineAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all events of a specific category for a call (e.g., all telecom events).
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetTimelineByCategoryAsync(Guid callId, EventCategory category, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets just the transcripts for a call.
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetTranscriptsAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets just the chat messages for a call.
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetChatMessagesAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all audit trail events (state changes, CRM syncs, dispositions).
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetAuditTrailAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all AI-related events (summaries, sentiment, topics, tips).
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetAIEventsAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets bookmark events for a call.
    /// </summary>
    Task<IEnumerable<CallActivityMessage>> GetBookmarkEventsAsync(Guid callId, CancellationToken cancellationToken = default);

    // ==================== CHAT REACTIONS ====================

    Task<CallActivityMessage> AddReactionAsync(Guid messageId, string agentId, string emoji, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes the same message, agent and emoji triple as AddReactionAsync and, like it, returns a
    /// CallActivityMessage, with no call or tenant argument.
    /// </summary>
    Task<CallActivityMessage> RemoveReactionAsync(Guid messageId, string agentId, string emoji, CancellationToken cancellationToken = default);

    // ==================== CHAT REPLIES ====================

    Task<CallActivityMessage> ReplyToMessageAsync(Guid parentMessageId, Guid callId, string tenantCode, string agentId, string content, CancellationToken cancellationToken = default);
}
