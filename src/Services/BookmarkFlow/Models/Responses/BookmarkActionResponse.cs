/*
 * Immutable response record for one action attached to a bookmark event. The required members (Id,
 * BookmarkEventId, TenantCode, ActionType, Status) must be set in the object initializer, and
 * every other member falls back to null, false or zero when left out.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;

public record BookmarkActionResponse
{
    public required Guid Id { get; init; }
    public required Guid BookmarkEventId { get; init; }
    public required string TenantCode { get; init; }
    public required ActionType ActionType { get; init; }
    public required ActionExecutionStatus Status { get; init; }
    public string? ActionDescription { get; init; }
    public string? Content { get; init; }
    public string? SObjectType { get; init; }
    /// <summary>
    /// Record equality compares this dictionary by reference, so two responses with identical field
    /// entries in separate dictionaries are not equal.
    /// </summary>
    public Dictionary<string, object?>? Fields { get; init; }
    public string? Rationale { get; init; }
    public string? TranscriptQuote { get; init; }
    public bool IsCompleted { get; init; }
    public string? ExternalRecordId { get; init; }
    public DateTime? CompletedAt { get; init; }
    public string? ErrorMessage { get; init; }
    public DateTime? DueDate { get; init; }
    /// <summary>
    /// Non-nullable, so an unset value becomes the enum's zero value rather than null.
    /// </summary>
    public BookmarkPriority Priority { get; init; }
    public DateTime CreatedDate { get; init; }
}
