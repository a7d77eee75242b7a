namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

using CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Request to create a BookmarkEvent — an append-only structured signal
/// extracted from a live call or durable signal source.
/// </summary>
public record CreateBookmarkEventRequest {
    /// <summary>The organisation or programme this event belongs to.</summary>
    public required string TenantCode { get; init; }
    /// <summary>The call in which the bookmark was detected.</summary>
    public required Guid CallId { get; init; }
    /// <summary>The business domain of this signal.</summary>
    public required BookmarkEventCategory Category { get; init; }
    /// <summary>Whether this event originated from a rule, an LLM model, or an agent.</summary>
    public required BookmarkEventSource Source { get; init; }
    /// <summary>The rule that triggered this event. Null for model/agent signals.</summary>
    public Guid? RuleId { get; init; }
    /// <summary>The transcript text or signal content that triggered the event.</summary>
    public required string MatchedText { get; init; }
    /// <summary>The agent that produced this signal. Null for rule-source events.</summary>
    public string? AgentId { get; init; }
    /// <summary>The audio channel the triggering utterance came from.</summary>
    public string? Channel { get; init; }
    /// <summary>Seconds elapsed in the call when this event was detected.</summary>
    public double OffsetSeconds { get; init; }
    /// <summary>Millisecond start position of the matching utterance within the call.</summary>
    public int? StartTimeMs { get; init; }
    /// <summary>Millisecond end position of the matching utterance within the call.</summary>
    public int? EndTimeMs { get; init; }
    /// <summary>STT or LLM confidence 0–100. Null when the source did not provide a score.</summary>
    public double? ConfidenceScore { get; init; }
    /// <summary>LLM-generated justification for why this was flagged.</summary>
    public string? Rationale { get; init; }
}
