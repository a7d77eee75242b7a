namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

/// <summary>
/// Request to mark a CallbackAction as completed with all execution outcome metadata.
/// </summary>
public record CompleteActionRequest {
    /// <summary>The unique identifier of the action to complete.</summary>
    public required Guid ActionId { get; init; }
    /// <summary>Rendered content (email body, drafted message, or completion note). Optional for non-content action types.</summary>
    public string? Content { get; init; }
    /// <summary>External record ID (for CrmRecordCreate, CrmOpportunityCreate, or TaskAssign actions).</summary>
    public string? ExternalRecordId { get; init; }
    /// <summary>User ID of the human or system marking this action complete.</summary>
    public string? CompletedByUserId { get; init; }
    /// <summary>Notes or remarks about the completion (e.g. why action was marked complete).</summary>
    public string? Notes { get; init; }
}
