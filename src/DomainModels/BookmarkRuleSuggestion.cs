using System.ComponentModel.DataAnnotations;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Stores AI-generated suggestions for new BookmarkRules.
/// </summary>
public class BookmarkRuleSuggestion : EntityV2
{
    /// <summary>
    /// Suggestions are scoped by tenant; rules have no tenant column here.
    /// </summary>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Required; becomes the matching value when the suggestion is converted into a rule.
    /// </summary>
    [Required]
    [MaxLength(200)]
    public string SuggestedValue { get; set; } = string.Empty;

    /// <summary>
    /// JSON array of transcript excerpts that demonstrate the pattern.
    /// </summary>
    public string? SourceExamples { get; set; } = "[]";

    /// <summary>
    /// The RuleType used for the rule created from this suggestion.
    /// </summary>
    public RuleType SuggestedType { get; set; }

    /// <summary>
    /// AI's confidence in this suggestion (0.0 to 1.0).
    /// Calculated based on frequency, clarity, and competitor likelihood.
    /// </summary>
    public double Confidence { get; set; }

    /// <summary>
    /// Suggested fuzzy matching threshold for BookmarkRules.
    /// </summary>
    public double? SuggestedThreshold { get; set; }

    /// <summary>
    /// Suggested channel configuration for the resulting BookmarkRule.
    /// </summary>
    public ChannelType? SuggestedChannel { get; set; }

    /// <summary>
    /// New suggestions start Pending until a reviewer sets the status and the reviewer fields.
    /// </summary>
    public SuggestionStatus Status { get; set; } = SuggestionStatus.Pending;

    /// <summary>
    /// User ID who reviewed and approved/rejected this suggestion.
    /// </summary>
    public string? ReviewedByUserId { get; set; }

    /// <summary>
    /// Set together with ReviewedByUserId when Status leaves Pending.
    /// </summary>
    public DateTime? ReviewedAt { get; set; }

    /// <summary>
    /// Human feedback from reviewer.
    /// </summary>
    public string? ReviewComments { get; set; }

    /// <summary>
    /// Set only after conversion; the rule links back through AiSuggestionId.
    /// </summary>
    public Guid? ConvertedToRuleId { get; set; }

    // Navigation properties
    public virtual BookmarkRule? ConvertedToRule { get; set; }
    /// <summary>
    /// A string key to User, matching the type of ReviewedByUserId.
    /// </summary>
    public virtual User? ReviewedByUser { get; set; }
}
