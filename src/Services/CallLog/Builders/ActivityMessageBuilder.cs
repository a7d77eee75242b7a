#region

using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

#endregion

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Builders;

/// <summary>
///     Builder class for creating CallActivityMessage using Builder pattern.
/// </summary>
public class ActivityMessageBuilder
{
    #region Private Fields

    private Guid _callId;
    /// <summary>
    /// If no event method is called, the category and event type keep their enum default values and
    /// Build does not reject them.
    /// </summary>
    private EventCategory _category;
    private Enums.EventType _eventType;
    private string? _actorAgentId;
    private SpeakerChannel? _channel;
    private string? _content;
    private Guid? _parentMessageId;
    private int? _startTimeMs;
    private int? _endTimeMs;
    private Guid? _bookmarkEventId;
    private double? _confidenceScore;
    private MessageSeverity? _severity;
    /// <summary>
    /// Starts empty so a builder created with a null or empty tenant code fails in Build rather
    /// than producing a request.
    /// </summary>
    private string _tenantCode = string.Empty;
    /// <summary>
    /// Defaults to System, so a message built without an actor method is attributed to the system
    /// with no agent ID.
    /// </summary>
    private ActorType _actorType = ActorType.System;
    /// <summary>
    /// Defaults to Team; AgentOnly and SupervisorOnly narrow it, and TeamVisible restores it after
    /// an earlier narrowing.
    /// </summary>
    private MessageVisibility _visibility = MessageVisibility.Team;

    #endregion

    #region Constructor

    /// <summary>
    /// The constructor is private so every instance comes from Create, which always supplies the
    /// tenant code and call ID that Build checks.
    /// </summary>
    private ActivityMessageBuilder()
    {
    }

    #endregion

    #region Static Factory Methods

    /// <summary>
    ///     Creates a new ActivityMessageBuilder instance.
    /// </summary>
    /// <param name="tenantCode">The tenant code.</param>
    /// <param name="callId">The call ID.</param>
    /// <returns>A new ActivityMessageBuilder instance.</returns>
    public static ActivityMessageBuilder Create(string tenantCode, Guid callId)
    {
        // Nothing is validated here; empty tenant code and Guid.Empty call ID are only caught when
        // Build runs.
        return new ActivityMessageBuilder
        {
            _tenantCode = tenantCode,
            _callId = callId
        };
    }

    #endregion

    #region Fluent Methods - Event Type

    /// <summary>
    ///     Sets the event category and type.
    /// </summary>
    /// <param name="category">The event category (Routing, Media, Telephony, etc.).</param>
    /// <param name="eventType">The specific event type (CallStarted, MediaMuted, etc.).</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithEvent(EventCategory category, Enums.EventType eventType)
    {
        // Sets only category and type; the actor stays whatever was set before or after, in any
        // order.
        _category = category;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as a system event.
    /// </summary>
    /// <param name="eventType">The system event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsSystemEvent(Enums.EventType eventType)
    {
        // Also resets the actor type to System but leaves any agent ID set earlier, so a prior
        // ByAgent call keeps its ID on a system event.
        _category = EventCategory.System;
        _eventType = eventType;
        _actorType = ActorType.System;
        return this;
    }

    /// <summary>
    ///     Configures the message as a routing event.
    /// </summary>
    /// <param name="eventType">The routing event type (CallRouted, CallTransferred, CallConference, etc.).</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsRoutingEvent(Enums.EventType eventType)
    {
        _category = EventCategory.Routing;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as a media event.
    /// </summary>
    /// <param name="eventType">The media event type (MediaMuted, MediaUnmuted, etc.).</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsMediaEvent(Enums.EventType eventType)
    {
        _category = EventCategory.Media;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as a transcript event.
    /// </summary>
    /// <param name="eventType">The transcript event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsTranscriptEvent(Enums.EventType eventType = Enums.EventType.TranscriptFinal)
    {
        _category = EventCategory.Transcript;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as a chat event.
    /// </summary>
    /// <param name="eventType">The chat event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsChatEvent(Enums.EventType eventType = Enums.EventType.ChatMessage)
    {
        _category = EventCategory.Chat;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as a bookmark event.
    /// </summary>
    /// <param name="eventType">The bookmark event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsBookmarkEvent(Enums.EventType eventType = Enums.EventType.ManualBookmark)
    {
        _category = EventCategory.Bookmark;
        _eventType = eventType;
        return this;
    }

    /// <summary>
    ///     Configures the message as an AI event.
    /// </summary>
    /// <param name="eventType">The AI event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsAIEvent(Enums.EventType eventType)
    {
        // Forces the actor type to AI; a later WithActor or By call overrides it, so the last
        // actor call wins.
        _category = EventCategory.AI;
        _eventType = eventType;
        _actorType = ActorType.AI;
        return this;
    }

    /// <summary>
    ///     Configures the message as an audit event (tracking consultations, etc.).
    /// </summary>
    /// <param name="eventType">The audit event type.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsAuditEvent(Enums.EventType eventType)
    {
        // Shares the System category with system events, so the event type is what distinguishes
        // audit records; the actor is left unchanged.
        _category = EventCategory.System; // Audit events are categorized as System
        _eventType = eventType;
        return this;
    }

    #endregion

    #region Fluent Methods - Actor

    /// <summary>
    ///     Sets the actor who performed the action.
    /// </summary>
    /// <param name="actorType">The actor type (System, Agent, Customer, AI, Supervisor).</param>
    /// <param name="agentId">The agent ID if actor type is Agent or Supervisor.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithActor(ActorType actorType, string? agentId = null)
    {
        // The agent ID is stored whatever the actor type, so passing an ID with Customer or System
        // is kept as given.
        _actorType = actorType;
        _actorAgentId = agentId;
        return this;
    }

    /// <summary>
    ///     Sets the actor as system.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder BySystem()
    {
        _actorType = ActorType.System;
        // Clears the agent ID so switching from an agent actor does not leave a stale ID attached.
        _actorAgentId = null;
        return this;
    }

    /// <summary>
    ///     Sets the actor as an agent.
    /// </summary>
    /// <param name="agentId">The agent ID.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder ByAgent(string? agentId)
    {
        _actorType = ActorType.Agent;
        _actorAgentId = agentId;
        return this;
    }

    /// <summary>
    ///     Sets the actor as the customer.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder ByCustomer()
    {
        _actorType = ActorType.Customer;
        _actorAgentId = null;
        return this;
    }

    /// <summary>
    ///     Sets the actor as AI.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder ByAI()
    {
        _actorType = ActorType.AI;
        _actorAgentId = null;
        return this;
    }

    /// <summary>
    ///     Sets the actor as a supervisor.
    /// </summary>
    /// <param name="supervisorId">The supervisor ID.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder BySupervisor(string? supervisorId)
    {
        _actorType = ActorType.Supervisor;
        // The supervisor ID goes into the same agent ID field used for agents.
        _actorAgentId = supervisorId;
        return this;
    }

    #endregion

    #region Fluent Methods - Channel

    /// <summary>
    ///     Sets the speaker channel.
    /// </summary>
    /// <param name="channel">The speaker channel.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder OnChannel(SpeakerChannel channel)
    {
        _channel = channel;
        return this;
    }

    /// <summary>
    ///     Sets the channel to agent.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder OnAgentChannel()
    {
        _channel = SpeakerChannel.Agent;
        return this;
    }

    /// <summary>
    ///     Sets the channel to customer.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder OnCustomerChannel()
    {
        _channel = SpeakerChannel.Customer;
        return this;
    }

    #endregion

    #region Fluent Methods - Content

    /// <summary>
    ///     Sets the message content.
    /// </summary>
    /// <param name="content">The message content.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithContent(string? content)
    {
        _content = content;
        return this;
    }

    #endregion

    #region Fluent Methods - Visibility

    /// <summary>
    ///     Sets the message visibility.
    /// </summary>
    /// <param name="visibility">The visibility level.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithVisibility(MessageVisibility visibility)
    {
        _visibility = visibility;
        return this;
    }

    /// <summary>
    ///     Sets visibility to agent only.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AgentOnly()
    {
        _visibility = MessageVisibility.Agent;
        return this;
    }

    /// <summary>
    ///     Sets visibility to supervisor only.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder SupervisorOnly()
    {
        _visibility = MessageVisibility.Supervisor;
        return this;
    }

    /// <summary>
    ///     Sets visibility to team (default).
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder TeamVisible()
    {
        _visibility = MessageVisibility.Team;
        return this;
    }

    #endregion

    #region Fluent Methods - Timing

    /// <summary>
    ///     Sets this message as a reply to another message.
    /// </summary>
    /// <param name="parentMessageId">The parent message ID.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsReplyTo(Guid parentMessageId)
    {
        _parentMessageId = parentMessageId;
        return this;
    }

    /// <summary>
    ///     Accepts the event time; it does not change the message.
    /// </summary>
    /// <param name="eventTimeUtc">The UTC timestamp of the event.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AtTime(DateTime eventTimeUtc)
    {
        // EventTimeMs should be calculated based on call start time by the service
        return this;
    }

    /// <summary>
    ///     Sets the time range in milliseconds from call start.
    /// </summary>
    /// <param name="startMs">Start time in milliseconds from call start.</param>
    /// <param name="endMs">End time in milliseconds from call start.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithTimeRange(int startMs, int endMs)
    {
        // The range is stored as given; a start after the end or negative values are not rejected.
        _startTimeMs = startMs;
        _endTimeMs = endMs;
        return this;
    }

    /// <summary>
    ///     Sets the time in milliseconds from call start (for point-in-time events).
    /// </summary>
    /// <param name="timeMs">Time in milliseconds from call start.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AtTimeMs(int timeMs)
    {
        // A point-in-time event stores the same value as start and end, for example 4500 gives a
        // range of 4500 to 4500.
        _startTimeMs = timeMs;
        _endTimeMs = timeMs;
        return this;
    }

    #endregion

    #region Fluent Methods - Reference IDs

    /// <summary>
    ///     Links this message to a bookmark.
    /// </summary>
    /// <param name="bookmarkEventId">The bookmark ID.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithBookmarkEvent(Guid bookmarkEventId)
    {
        _bookmarkEventId = bookmarkEventId;
        return this;
    }

    #endregion

    #region Fluent Methods - Analytics

    /// <summary>
    ///     Sets the AI confidence score for this message (0.0 to 1.0).
    /// </summary>
    /// <param name="score">The confidence score.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithConfidence(double score)
    {
        // The score is stored unchecked, so values outside 0.0 to 1.0 pass through to the request.
        _confidenceScore = score;
        return this;
    }

    /// <summary>
    ///     Sets the message severity level.
    /// </summary>
    /// <param name="severity">The severity level.</param>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder WithSeverity(MessageSeverity severity)
    {
        // Severity stays null unless one of these methods is called, so an unset severity is
        // distinct from Info.
        _severity = severity;
        return this;
    }

    /// <summary>
    ///     Sets severity to info.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsInfo()
    {
        _severity = MessageSeverity.Info;
        return this;
    }

    /// <summary>
    ///     Sets severity to warning.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsWarning()
    {
        _severity = MessageSeverity.Warning;
        return this;
    }

    /// <summary>
    ///     Sets severity to critical.
    /// </summary>
    /// <returns>The builder for chaining.</returns>
    public ActivityMessageBuilder AsCritical()
    {
        _severity = MessageSeverity.Critical;
        return this;
    }

    #endregion

    #region Build Method

    /// <summary>
    ///     Builds the CreateActivityMessageRequest.
    /// </summary>
    /// <returns>The request object for creating an activity message.</returns>
    public CreateActivityMessageRequest Build()
    {
        // Both required values are checked here because every fluent method accepts input without
        // validation.
        if (string.IsNullOrEmpty(_tenantCode))
            throw new InvalidOperationException("TenantCode is required");

        // Guid.Empty is the default for an unset Guid field, so it is treated as missing.
        if (_callId == Guid.Empty)
            throw new InvalidOperationException("CallId is required");

        // Nullable fields that were never set are passed through as null rather than given
        // defaults.
        return new CreateActivityMessageRequest
        {
            TenantCode = _tenantCode,
            CallId = _callId,
            Category = _category,
            EventType = _eventType,
            ActorType = _actorType,
            ActorAgentId = _actorAgentId,
            Channel = _channel,
            Visibility = _visibility,
            Content = _content,
            ParentMessageId = _parentMessageId,
            StartTimeMs = _startTimeMs,
            EndTimeMs = _endTimeMs,
            BookmarkEventId = _bookmarkEventId,
            ConfidenceScore = _confidenceScore,
            Severity = _severity
        };
    }

    #endregion
}
