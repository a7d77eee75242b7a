namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

using CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Request to add an actionable item to a BookmarkEvent.
/// </summary>
public record CreateBookmarkActionRequest {
    /// <summary>The organisation or programme this action belongs to.</summary>
    public required string TenantCode { get; init; }
    /// <summary>The BookmarkEvent to which this action is attached.</summary>
    public required Guid BookmarkEventId { get; init; }
    /// <summary>The type of action to be performed.</summary>
    public required ActionType ActionType { get; init; }
    /// <summary>Optional human-readable description of the action.</summary>
    public string? ActionDescription { get; init; }
    /// <summary>Pre-computed content for review (email body, drafted message, etc.). Null for types that require computation.</summary>
    public string? Content { get; init; }
    /// <summary>Salesforce sObject type for CrmRecordCreate or CrmOpportunityCreate actions.</summary>
    public string? SObjectType { get; init; }
    /// <summary>Additional field overrides or constraints for the action (JSONB).</summary>
    public Dictionary<string, object>? Fields { get; init; }
    /// <summary>LLM-generated or rule-defined justification for why this action was suggested.</summary>
    public string? Rationale { get; init; }
    /// <summary>Transcript excerpt that triggered this action suggestion (for supervisor context).</summary>
    public string? TranscriptQuote { get; init; }
    /// <summary>Optional deadline for the action to be completed.</summary>
    public DateTime? DueDate { get; init; }
    /// <summary>Explicit user ID to assign this action to (e.g. the owner of an opportunity).</summary>
    public string? AssignToUserId { get; init; }
    /// <summary>Urgency level for this action.</summary>
    public BookmarkPriority Priority { get; init; } = BookmarkPriority.Medium;
}
