/*
 * Immutable shape for one activity message on a call; required members must be set when the object
 * is created, and omitted optional ones stay null.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Responses;

public record ActivityMessageResponse
{
    public required Guid Id { get; init; }

    public required Guid CallId { get; init; }

    /// <summary>
    /// Required yet nullable, so it must be assigned explicitly, though null is allowed.
    /// </summary>
    public required DateTime? CreatedDate { get; init; }

    public required EventCategory Category { get; init; }

    public required EventType EventType { get; init; }

    public required ActorType ActorType { get; init; }

    public string? ActorAgentId { get; init; }

    public SpeakerChannel? Channel { get; init; }

    public string? Content { get; init; }

    public int? StartTimeMs { get; init; }

    public int? EndTimeMs { get; init; }

    public Guid? BookmarkEventId { get; init; }

    public double? ConfidenceScore { get; init; }

    public MessageSeverity? Severity { get; init; }

    /// <summary>
    /// Neither required nor nullable, so an omitted value becomes the enum's zero value.
    /// </summary>
    public MessageVisibility Visibility { get; init; }

    public Guid? ParentMessageId { get; init; }
}
