/*
 * Pairs one event response with its action responses and status tallies, all supplied by the
 * caller and not derived from Actions.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;

public record BookmarkEventWithActionsResponse
{
    public required BookmarkEventResponse Event { get; init; }
    public required IEnumerable<BookmarkActionResponse> Actions { get; init; }
    public int PendingCount { get; init; }
    public int CompletedCount { get; init; }
    public int FailedCount { get; init; }
}
