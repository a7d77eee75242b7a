using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Stores the business moment/result created when BookmarkRule evaluation succeeds.
/// </summary>
public class BookmarkEvent : EntityV2
{
    /// <summary>
    /// Every event belongs to one call; CallLog is the navigation for this key.
    /// </summary>
    [Required]
    public Guid CallId { get; set; }

    /// <summary>
    /// For rule-driven events this is the BookmarkRule id.
    /// For external CallBack events this can be null.
    /// </summary>
    public Guid? RuleId { get; set; }

    /// <summary>
    /// Required and non-null, so callers must set it even when no external record exists.
    /// </summary>
    [Required]
    [MaxLength(500)]
    public string ExternalRecordId { get; set; }

    [Required]
    [MaxLength(5000)]
    public string MatchedText { get; set; } = string.Empty;

    /// <summary>
    /// Range only applies where data annotations are validated; the database column itself is not
    /// bounded by it.
    /// </summary>
    [Range(0, 1)]
    public double Confidence { get; set; }

    [Required]
    [MaxLength(50)]
    public string Channel { get; set; } = "customer";

    /// <summary>
    /// Defaults to the UTC time the object is built, not the time it is saved.
    /// </summary>
    public DateTime Timestamp { get; set; } = DateTime.UtcNow;

    public double OffsetSeconds { get; set; }

    public BookmarkEventCategory Category { get; set; }

    public BookmarkEventSource Source { get; set; }

    // Navigation properties
    public virtual BookmarkRule BookmarkRule { get; set; }
    public virtual CallLog CallLog { get; set; }
    public virtual ICollection<BookmarkEventAction> Actions { get; set; }
}
