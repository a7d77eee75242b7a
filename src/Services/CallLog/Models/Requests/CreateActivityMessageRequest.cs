using System;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

/// <summary>
/// Represents a request to create a new activity message event for a specific call.
/// </summary>
/// <remarks>Use this record to specify all required and optional details when creating an activity message
/// event, such as the originating call, tenant, event classification, and message content. Optional properties allow for
/// further categorization, annotation, and enrichment of the event. All properties except those marked as required are
/// optional and may be omitted depending on the context.</remarks>
public record CreateActivityMessageRequest
{
    /// <summary>
    /// Gets the unique identifier for the call associated with this instance.
    /// </summary>
    public required Guid CallId { get; init; }

    /// <summary>
    /// Gets the tenant identifier associated with the current instance.
    /// </summary>
    public required string TenantCode { get; init; }

    /// <summary>
    /// Gets the category that classifies the associated event.
    /// </summary>
    public required EventCategory Category { get; init; }

    /// <summary>
    /// Gets the type of event represented by this instance.
    /// </summary>
    public required EventType EventType { get; init; }

    /// <summary>
    /// Gets the type of actor associated with this instance.
    /// </summary>
    public required ActorType ActorType { get; init; }

    /// <summary>
    /// Gets or initializes the unique identifier of the agent associated with the actor.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> representing the agent's unique identifier.
    /// </value>
    public string? ActorAgentId { get; init; }

    /// <summary>
    /// Gets or sets the speaker channel identifier for the current session.
    /// </summary>
    /// <value>
    /// A <see cref="SpeakerChannel"/> value representing the active channel, or <c>null</c> if no channel is specified.
    /// </value>
    public SpeakerChannel? Channel { get; init; }

    /// <summary>
    /// Gets or sets the visibility setting for the message.
    /// </summary>
    public MessageVisibility Visibility { get; init; } = MessageVisibility.Team;

    /// <summary>
    /// Gets the content text associated with this instance.
    /// </summary>
    public string? Content { get; init; }

    /// <summary>
    /// Gets the unique identifier of the parent message, if one exists.
    /// </summary>
    public Guid? ParentMessageId { get; init; }

    /// <summary>
    /// Gets the start time, in milliseconds, for the operation or interval represented by this instance.
    /// </summary>
    public int? StartTimeMs { get; init; }

    /// <summary>
    /// Gets the end time, in milliseconds, for the operation or interval represented by this instance.
    /// </summary>
    public int? EndTimeMs { get; init; }

    /// <summary>
    /// Gets the identifier of the bookmark event associated with this instance.
    /// </summary>
    public Guid? BookmarkEventId { get; init; }

    /// <summary>
    /// Gets the confidence score associated with the generated or predicted value.
    /// </summary>
    public double? ConfidenceScore { get; init; }

    /// <summary>
    /// Gets the severity level associated with the current message.
    /// </summary>
    public MessageSeverity? Severity { get; init; }
}
