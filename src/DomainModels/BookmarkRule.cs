using System.ComponentModel.DataAnnotations;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Defines the rule that should capture a call content.
/// It contains selection logic, matching values, priority/visibility settings,
/// notifier settings, and the list of actions that run after the rule matches.
/// </summary>
public class BookmarkRule : EntityV2
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(1000)]
    public string? Description { get; set; }

    /// <summary>
    /// RuleType decides how Values and Threshold are read.
    /// </summary>
    public RuleType RuleType { get; set; }

    /// <summary>
    /// A list of values for matching and AI.
    /// </summary>
    public string Values { get; set; } = "[]";

    /// <summary>
    /// Matching confidence threshold used for fuzzy AI matching.
    /// </summary>
    public double Threshold { get; set; } = 0.8;

    /// <summary>
    /// Defaults here apply to rules built in code; rows loaded from the database keep their stored
    /// values.
    /// </summary>
    public BookmarkType BookmarkType { get; set; } = BookmarkType.Bookmark;

    public BookmarkPriority Priority { get; set; } = BookmarkPriority.Medium;

    /// <summary>
    /// Inactive rules stay stored along with their past events.
    /// </summary>
    public bool IsActive { get; set; } = true;

    public ChannelType Channel { get; set; } = ChannelType.Any;

    /// <summary>
    /// A list of values that should be notified upon bookmarking.
    /// </summary>
    public string? Notifiers { get; set; }

    /// <summary>
    /// Who is allowed to see the bookmark on the dashboard. 
    /// </summary>
    public BookmarkVisibility? Visibility { get; set; } = BookmarkVisibility.Anyone;

    /// <summary>
    /// The maximum number of times this bookmark can occur in one call. 
    /// </summary>
    public int? CaptureLimit { get; set; } = 1;

    /// <summary>
    /// When true, AiSuggestionId normally points at the suggestion that produced the rule.
    /// </summary>
    public bool IsAiGenerated { get; set; } = false;

    /// <summary>
    /// Optional link back to a BookmarkRuleSuggestion; null for rules written by hand.
    /// </summary>
    public Guid? AiSuggestionId { get; set; }

    /// <summary>
    /// User-selected accent colour for the bookmark pill.
    /// </summary>
    [MaxLength(16)]
    public string? Colour { get; set; }

    /// <summary>
    /// User-selected icon key for the bookmark visual.
    /// </summary>
    [MaxLength(64)]
    public string? Icon { get; set; }

    /// <summary>
    /// A display preference only; it has no part in matching.
    /// </summary>
    public bool IsFavorite { get; set; } = false;

    // Navigation properties
    /// <summary>
    /// A list of actions that should be invoked when the rule is triggered.
    /// </summary>
    public virtual ICollection<BookmarkRuleAction> Actions { get; set; }

    /// <summary>
    /// Events keep RuleId, so removing a rule affects these rows according to the delete behaviour
    /// set in the model.
    /// </summary>
    public virtual ICollection<BookmarkEvent> BookmarkEvents { get; set; }

    public virtual ICollection<TeamBookmarkRule> TeamBookmarkRules { get; set; }
    public virtual ICollection<BookmarkRuleGroupItem> BookmarkRuleGroupItems { get; set; }
    public virtual BookmarkRuleSuggestion? AiSuggestion { get; set; }
}
