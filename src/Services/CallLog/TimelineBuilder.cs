/*
 * Collects the timeline entries of one call as CallActivityMessage objects in an in-memory list,
 * through chained Add methods that each return the same builder. Most helpers pass fixed category,
 * event type, actor type and visibility to AddEvent, which gets a message from CreateMessage and
 * then fills the remaining fields. AddRuleBookmark, AddChatMessage and AddWhisper use
 * CreateMessage directly and set only their own fields. Build hands out the live list, while
 * BuildAndReset returns a copy and empties the builder so it can collect a fresh batch.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog;

/// <summary>
/// Builder for constructing call timeline events.
/// Provides a fluent interface for adding events to the timeline.
/// </summary>
public class TimelineBuilder
{
    /// <summary>
    /// Set once in the constructor and stamped by CreateMessage onto every message, so all entries
    /// from one builder share the same call and tenant.
    /// </summary>
    private readonly Guid _callId;
    private readonly string _tenantCode;
    /// <summary>
    /// Holds messages in the order the Add methods were called; nothing sorts, deduplicates or
    /// validates them.
    /// </summary>
    private readonly List<CallActivityMessage> _messages = new();
    
    /// <summary>
    /// Neither argument is checked, so a null tenantCode is copied into every message unchanged.
    /// </summary>
    public TimelineBuilder(Guid callId, string tenantCode)
    {
        _callId = callId;
        _tenantCode = tenantCode;
    }
    
    /// <summary>
    /// Adds a call started event
    /// </summary>
    public TimelineBuilder AddCallStarted(DateTime? eventTime = null)
    {
        // Passing no eventTime leaves CreatedDate at whatever value the CallActivityMessage
        // initializer gives it, because AddEvent only overwrites it when a time is supplied.
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.CallStarted,
            actorType: ActorType.System,
            content: "Call started",
            visibility: MessageVisibility.Agent,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds a call ended event
    /// </summary>
    public TimelineBuilder AddCallEnded(string? reason = null, DateTime? eventTime = null)
    {
        // Only a null reason falls back to the default text; an empty string is stored as empty
        // content.
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.CallEnded,
            actorType: ActorType.System,
            content: reason ?? "Call ended",
            visibility: MessageVisibility.Agent,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds a call failed event
    /// </summary>
    public TimelineBuilder AddCallFailed(string reason, DateTime? eventTime = null)
    {
        // The only lifecycle helper that raises severity, marking the failure Critical, while the
        // reason text is stored as given.
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.CallFailed,
            actorType: ActorType.System,
            content: reason,
            visibility: MessageVisibility.Agent,
            severity: MessageSeverity.Critical,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds a ring event
    /// </summary>
    public TimelineBuilder AddRing(DateTime? eventTime = null)
    {
        // No content is passed, so the message's Content stays null.
        return AddEvent(
            category: EventCategory.Routing,
            eventType: EventType.Ring,
            actorType: ActorType.System,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds an answer event
    /// </summary>
    public TimelineBuilder AddAnswer(string? agentId = null, DateTime? eventTime = null)
    {
        // The actor type is Agent even when agentId is null, which leaves an Agent event with no
        // agent id.
        return AddEvent(
            category: EventCategory.Routing,
            eventType: EventType.Answer,
            actorType: ActorType.Agent,
            actorAgentId: agentId,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds a transfer event
    /// </summary>
    public TimelineBuilder AddTransfer(string fromAgentId, string toAgentId, DateTime? eventTime = null)
    {
        // The sending agent becomes the actor, while the receiving agent appears only in the text,
        // e.g. toAgentId "a7" gives "Transferred to agent a7".
        return AddEvent(
            category: EventCategory.Routing,
            eventType: EventType.Transfer,
            actorType: ActorType.Agent,
            actorAgentId: fromAgentId,
            content: $"Transferred to agent {toAgentId}",
            visibility: MessageVisibility.Agent,
            eventTime: eventTime
        );
    }
    
    /// <summary>
    /// Adds a hold event
    /// </summary>
    public TimelineBuilder AddHold(string? agentId = null, DateTime? eventTime = null, int? startTimeMs = null)
    {
        // eventTime and startTimeMs are independent and either may be null; the builder does not
        // check that a hold is later resumed.
        return AddEvent(
            category: EventCategory.Routing,
            eventType: EventType.Hold,
            actorType: ActorType.Agent,
            actorAgentId: agentId,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime,
            startTimeMs: startTimeMs
        );
    }
    
    /// <summary>
    /// Adds a resume from hold event
    /// </summary>
    public TimelineBuilder AddResume(string? agentId = null, DateTime? eventTime = null, int? startTimeMs = null)
    {
        // Mirrors AddHold with the Resume event type; a resume without an earlier hold is
        // accepted.
        return AddEvent(
            category: EventCategory.Routing,
            eventType: EventType.Resume,
            actorType: ActorType.Agent,
            actorAgentId: agentId,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime,
            startTimeMs: startTimeMs
        );
    }
    
    /// <summary>
    /// Adds a recording started event
    /// </summary>
    public TimelineBuilder AddRecordingStarted(DateTime? eventTime = null, int? startTimeMs = null)
    {
        // Repeated starts are accepted, since the builder keeps no recording state.
        return AddEvent(
            category: EventCategory.Media,
            eventType: EventType.RecordingStarted,
            actorType: ActorType.System,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime,
            startTimeMs: startTimeMs
        );
    }
    
    /// <summary>
    /// Adds a recording stopped event
    /// </summary>
    public TimelineBuilder AddRecordingStopped(DateTime? eventTime = null, int? startTimeMs = null)
    {
        // A stop is added whether or not a start was recorded.
        return AddEvent(
            category: EventCategory.Media,
            eventType: EventType.RecordingStopped,
            actorType: ActorType.System,
            visibility: MessageVisibility.Agent,
            eventTime: eventTime,
            startTimeMs: startTimeMs
        );
    }
    
    /// <summary>
    /// Adds a transcription/transcript segment
    /// </summary>
    public TimelineBuilder AddTranscript(
        string text,
        SpeakerChannel channel,
        int startTimeMs,
        int endTimeMs,
        bool isFinal = true)
    {
        // isFinal chooses between final and partial transcript types, and only the Agent channel
        // maps to an Agent actor, so Customer, Unknown or any other channel becomes a Customer
        // actor. No eventTime is taken, so CreatedDate keeps its default, and endTimeMs is not
        // checked against startTimeMs.
        return AddEvent(
            category: EventCategory.Transcript,
            eventType: isFinal ? EventType.TranscriptFinal : EventType.TranscriptChunk,
            actorType: channel == SpeakerChannel.Agent ? ActorType.Agent : ActorType.Customer,
            content: text,
            channel: channel,
            startTimeMs: startTimeMs,
            endTimeMs: endTimeMs,
            visibility: MessageVisibility.Agent
        );
    }
    
    /// <summary>
    /// Adds an agent transcript
    /// </summary>
    public TimelineBuilder AddAgentTranscript(string text, int startTimeMs, int endTimeMs)
    {
        // Always records a final segment on the agent channel.
        return AddTranscript(text, SpeakerChannel.Agent, startTimeMs, endTimeMs, true);
    }
    
    /// <summary>
    /// Adds a customer transcript
    /// </summary>
    public TimelineBuilder AddCustomerTranscript(string text, int startTimeMs, int endTimeMs)
    {
        // Always records a final segment on the customer channel.
        return AddTranscript(text, SpeakerChannel.Customer, startTimeMs, endTimeMs, true);
    }
    
    /// <summary>
    /// Adds a manual bookmark
    /// </summary>
    public TimelineBuilder AddManualBookmark(
        string content,
        string agentId,
        int startTimeMs,
        MessageSeverity severity = MessageSeverity.Info)
    {
        // The caller can raise severity above the Info default to flag important moments.
        return AddEvent(
            category: EventCategory.Bookmark,
            eventType: EventType.ManualBookmark,
            actorType: ActorType.Agent,
            actorAgentId: agentId,
            content: content,
            severity: severity,
            startTimeMs: startTimeMs,
            visibility: MessageVisibility.Agent
        );
    }
    
    /// <summary>
    /// Adds a rule-triggered bookmark
    /// </summary>
    public TimelineBuilder AddRuleBookmark(
        Guid bookmarkEventId,
        string content,
        SpeakerChannel channel,
        int startTimeMs,
        double? confidenceScore = null)
    {
        // Bypasses AddEvent because it has no parameter for BookmarkEventId, so Visibility,
        // Severity and EndTimeMs keep the CallActivityMessage defaults instead of AddEvent's Agent
        // and Info defaults.
        var message = CreateMessage(
            category: EventCategory.Bookmark,
            eventType: EventType.RuleBookmark,
            actorType: ActorType.AI
        );
        // Links this entry to the bookmark event that produced it.
        message.BookmarkEventId = bookmarkEventId;
        message.Content = content;
        message.Channel = channel;
        message.StartTimeMs = startTimeMs;
        message.ConfidenceScore = confidenceScore;
        _messages.Add(message);
        return this;
    }
    
    /// <summary>
    /// Adds an AI-generated summary
    /// </summary>
    public TimelineBuilder AddAISummary(string summary, double? confidence = null)
    {
        // No timing is set, so the summary is tied to the call as a whole rather than to a point
        // in the audio.
        return AddEvent(
            category: EventCategory.AI,
            eventType: EventType.AI_Summary,
            actorType: ActorType.AI,
            content: summary,
            confidenceScore: confidence
        );
    }
    
    /// <summary>
    /// Adds an AI-generated sentiment event
    /// </summary>
    public TimelineBuilder AddAISentiment(CallSentiment sentiment, double score)
    {
        // The text keeps the sign of the score with two decimals, formatted with the current
        // culture, while the confidence stores its magnitude, e.g. Negative with -0.734 gives
        // "Negative (-0.73)" and a confidence of 0.734.
        return AddEvent(
            category: EventCategory.AI,
            eventType: EventType.AI_Sentiment,
            actorType: ActorType.AI,
            content: $"{sentiment} ({score:F2})",
            confidenceScore: Math.Abs(score)
        );
    }
    
    /// <summary>
    /// Adds an AI-generated tip
    /// </summary>
    public TimelineBuilder AddAITip(string tipContent, int? startTimeMs = null, MessageSeverity severity = MessageSeverity.Info)
    {
        // Unlike the summary, a tip can be pinned to a point in the call through startTimeMs.
        return AddEvent(
            category: EventCategory.AI,
            eventType: EventType.AI_Tip,
            actorType: ActorType.AI,
            content: tipContent,
            startTimeMs: startTimeMs,
            severity: severity
        );
    }
    
    /// <summary>
    /// Adds a party changed event
    /// </summary>
    public TimelineBuilder AddPartyChanged(string previousPartyId, string newPartyId, string? agentId = null, int? atTimeMs = null)
    {
        // A non-null agentId makes this an Agent action, otherwise a System one, and atTimeMs is
        // stored as StartTimeMs.
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.Audit_PartyChanged,
            actorType: agentId != null ? ActorType.Agent : ActorType.System,
            actorAgentId: agentId,
            content: $"Party changed from {previousPartyId} to {newPartyId}",
            startTimeMs: atTimeMs,
            visibility: MessageVisibility.Agent
        );
    }
    
    /// <summary>
    /// Adds a CRM sync event
    /// </summary>
    public TimelineBuilder AddCRMSynced(string crmObjectId, string crmObjectType)
    {
        // Builds text such as "Synced to CRM Contact: 123" from crmObjectType "Contact" and
        // crmObjectId "123".
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.Audit_CRMSynced,
            actorType: ActorType.System,
            content: $"Synced to CRM {crmObjectType}: {crmObjectId}",
            visibility: MessageVisibility.Agent
        );
    }
    
    /// <summary>
    /// Adds a note added event
    /// </summary>
    public TimelineBuilder AddNoteAdded(string agentId, string? preview = null)
    {
        // Only a null preview gives the short text; an empty preview still yields "Note added: "
        // with a trailing space.
        return AddEvent(
            category: EventCategory.System,
            eventType: EventType.Audit_NoteAdded,
            actorType: ActorType.Agent,
            actorAgentId: agentId,
            content: preview != null ? $"Note added: {preview}" : "Note added",
            visibility: MessageVisibility.Agent
        );
    }
    
    /// <summary>
    /// Adds a chat message
    /// </summary>
    public TimelineBuilder AddChatMessage(string agentId, string message, MessageVisibility visibility = MessageVisibility.Agent)
    {
        // Bypasses AddEvent so the caller's visibility is set directly; channel, timing, severity
        // and confidence keep the message defaults.
        var msg = CreateMessage(
            category: EventCategory.Chat,
            eventType: EventType.ChatMessage,
            actorType: ActorType.Agent
        );
        msg.ActorAgentId = agentId;
        msg.Content = message;
        msg.Visibility = visibility;
        _messages.Add(msg);
        return this;
    }
    
    /// <summary>
    /// Adds a supervisor whisper
    /// </summary>
    public TimelineBuilder AddWhisper(string supervisorId, string message, int? startTimeMs = null)
    {
        // The supervisor id is stored in ActorAgentId, and visibility is always Supervisor
        // whatever the caller passes.
        var msg = CreateMessage(
            category: EventCategory.Chat,
            eventType: EventType.Whisper,
            actorType: ActorType.Supervisor
        );
        msg.ActorAgentId = supervisorId;
        msg.Content = message;
        msg.Visibility = MessageVisibility.Supervisor;
        msg.StartTimeMs = startTimeMs;
        _messages.Add(msg);
        return this;
    }
    
    /// <summary>
    /// Adds a custom event
    /// </summary>
    public TimelineBuilder AddEvent(
        EventCategory category,
        EventType eventType,
        ActorType actorType,
        string? actorAgentId = null,
        string? content = null,
        SpeakerChannel channel = SpeakerChannel.Unknown,
        int? startTimeMs = null,
        int? endTimeMs = null,
        MessageVisibility visibility = MessageVisibility.Agent,
        MessageSeverity severity = MessageSeverity.Info,
        double? confidenceScore = null,
        DateTime? eventTime = null)
    {
        // Public so callers can record any combination, with no check that the category matches
        // the event type.
        var message = CreateMessage(category, eventType, actorType);
        message.ActorAgentId = actorAgentId;
        message.Content = content;
        message.Channel = channel;
        message.StartTimeMs = startTimeMs;
        message.EndTimeMs = endTimeMs;
        message.Visibility = visibility;
        message.Severity = severity;
        message.ConfidenceScore = confidenceScore;
        // Keeps the initializer's CreatedDate when eventTime is null rather than clearing it.
        message.CreatedDate = eventTime ?? message.CreatedDate;
        _messages.Add(message);
        return this;
    }
    
    /// <summary>
    /// Sets only the identity and classification fields, leaving every other property to the caller
    /// or its default.
    /// </summary>
    private CallActivityMessage CreateMessage(EventCategory category, EventType eventType, ActorType actorType)
    {
        return new CallActivityMessage
        {
            CallId = _callId,
            TenantCode = _tenantCode,
            EventCategory = category,
            EventType = eventType,
            ActorType = actorType
        };
    }
    
    /// <summary>
    /// Builds the list of messages
    /// </summary>
    public List<CallActivityMessage> Build()
    {
        // Returns the internal list itself, so later Add calls on this builder and changes made
        // through the returned list show up in both places.
        return _messages;
    }
    
    /// <summary>
    /// Builds and clears the messages
    /// </summary>
    public List<CallActivityMessage> BuildAndReset()
    {
        // The copy must be taken before Clear, or the returned list would be emptied along with
        // the builder's list.
        var result = new List<CallActivityMessage>(_messages);
        _messages.Clear();
        return result;
    }
}
