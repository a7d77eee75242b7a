/*
 * Immutable response record describing a bookmark event on a call, together with counts of its
 * actions. Id, CallId, TenantCode, Category, Source and MatchedText are required, and the numeric
 * members default to zero when not set.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;

public record BookmarkEventResponse
{
    public required Guid Id { get; init; }
    public required Guid CallId { get; init; }
    public required string TenantCode { get; init; }
    public required BookmarkEventCategory Category { get; init; }
    public required BookmarkEventSource Source { get; init; }
    public Guid? RuleId { get; init; }
    public string? RuleName { get; init; }
    public required string MatchedText { get; init; }
    public string? Channel { get; init; }
    public double OffsetSeconds { get; init; }
    public double Confidence { get; init; }
    public DateTime Timestamp { get; init; }
    /// <summary>
    /// These three counts are plain values supplied by the creator, and nothing here enforces that
    /// they add up.
    /// </summary>
    public int ActionCount { get; init; }
    public int PendingActionCount { get; init; }
    public int CompletedActionCount { get; init; }
}
