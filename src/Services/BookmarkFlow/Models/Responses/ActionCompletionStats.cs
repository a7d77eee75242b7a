/*
 * Holds per-status action counts and summary figures for one flow as an init-only record; nothing
 * here computes or cross-checks them.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;

/// <summary>
/// Statistics for action completion within a flow
/// </summary>
public record ActionCompletionStats
{
    public int TotalActions { get; init; }
    public int PendingCount { get; init; }
    public int ReadyCount { get; init; }
    public int InProgressCount { get; init; }
    public int CompletedCount { get; init; }
    public int FailedCount { get; init; }
    public int SkippedCount { get; init; }
    public double CompletionRate { get; init; }
    /// <summary>
    /// Nullable, so the average can be left unset rather than reported as a zero duration.
    /// </summary>
    public TimeSpan? AverageCompletionTime { get; init; }
}
