/*
 * Record pairing a call's timing with its list of activity messages and per-kind counts.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Responses;

public record CallTimelineResponse
{
    public required Guid CallId { get; init; }
    public DateTime? StartedAtUtc { get; init; }
    public DateTime? EndedAtUtc { get; init; }
    public int? DurationSeconds { get; init; }
    public required IEnumerable<ActivityMessageResponse> Activities { get; init; }
    /// <summary>
    /// These counts are plain settable values, not computed from Activities, so they stay 0 unless
    /// set.
    /// </summary>
    public int TotalCount { get; init; }
    public int TranscriptCount { get; init; }
    public int BookmarkCount { get; init; }
    public int AIEventCount { get; init; }
}
