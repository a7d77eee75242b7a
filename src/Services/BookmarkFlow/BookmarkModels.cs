using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Request model for creating a new action
/// </summary>
public record CreateActionRequest
{
    /// <summary>
    /// The required modifier makes every object initializer set ActionType or the code will not
    /// compile; all other members may stay null.
    /// </summary>
    public required ActionType ActionType { get; init; }
    public string? ActionDescription { get; init; }
    public string? Content { get; init; }
    public string? SObjectType { get; init; }
    /// <summary>
    /// A copy made with a with expression keeps a reference to this same dictionary, so changes to
    /// its entries show in both records.
    /// </summary>
    public Dictionary<string, string>? Fields { get; init; }
    public string? Rationale { get; init; }
    public string? TranscriptQuote { get; init; }
}

/// <summary>
/// Statistics for action completion within a flow
/// </summary>
public record ActionCompletionStats
{
    /// <summary>
    /// Another record in the Responses namespace has this same name and shape; the using directives
    /// decide which one a file binds to.
    /// </summary>
    public int TotalActions { get; init; }
    public int PendingCount { get; init; }
    public int ReadyCount { get; init; }
    public int InProgressCount { get; init; }
    public int CompletedCount { get; init; }
    public int FailedCount { get; init; }
    public int SkippedCount { get; init; }
    public double CompletionRate { get; init; }
    public TimeSpan? AverageCompletionTime { get; init; }
}
