/*
 * Describes the state of one tenant's aggregation job for a date as an immutable record.
 * TenantCode, Date and Status must be set in every object initializer, while the timing, error and
 * count fields may be left out.
 */
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models;

namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;

public record AggregationJobStatusResponse
{
    public required string TenantCode { get; init; }
    public required DateTime Date { get; init; }
    public required AggregationJobStatusType Status { get; init; }
    public DateTime? StartedAt { get; init; }
    public DateTime? CompletedAt { get; init; }
    public string? ErrorMessage { get; init; }
    
    // Aggregation statistics
    public int TenantUsageCount { get; init; }
    /// <summary>
    /// Usage counts default to zero when an initializer omits them, so a zero does not by itself
    /// show that a count was set.
    /// </summary>
    public int UserUsageCount { get; init; }
    public int TeamUsageCount { get; init; }
    public int BookmarkUsageCount { get; init; }
    public int BookmarkActionUsageCount { get; init; }
}
