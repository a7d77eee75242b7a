namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;

/// <summary>
/// Status types for aggregation jobs.
/// </summary>
public enum AggregationJobStatusType
{
    /// <summary>
    /// First member, so NotStarted is the default for an unset status.
    /// </summary>
    NotStarted,
    InProgress,
    Completed,
    Failed,
    PartiallyCompleted
}
