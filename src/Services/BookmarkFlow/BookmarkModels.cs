/*
 * Carries the input for creating an action as an init-only record; only ActionType must be set at
 * construction, and every other property may stay null.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Request model for creating a new action
/// </summary>
public record CreateActionRequest
{
    public required ActionType ActionType { get; init; }
    public string? ActionDescription { get; init; }
    public string? Content { get; init; }
    public string? SObjectType { get; init; }
    public Dictionary<string, string>? Fields { get; init; }
    public string? Rationale { get; init; }
    public string? TranscriptQuote { get; init; }
}

