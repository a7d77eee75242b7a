/*
 * Stores a coaching tip for a call and optionally for an agent. It holds the tip's type, source,
 * severity, title and text, the transcript passage and time range it refers to, and whether and by
 * whom it was acknowledged.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Represents coaching tips for agents during or after a call.
    /// </summary>
    public class CallCoachingTip : EntityV2
    {
        public Guid CallId { get; set; }
        public string? AgentId { get; set; }
        public TipType TipType { get; set; }
        /// <summary>
        /// New tips default to an AI source and Info severity.
        /// </summary>
        public TipSource Source { get; set; } = TipSource.AI;
        public MessageSeverity Severity { get; set; } = MessageSeverity.Info;

        /// <summary>
        /// NotNull is the nullable-analysis attribute from System.Diagnostics.CodeAnalysis, not a
        /// validation rule; the 150-character MaxLength is what limits Title.
        /// </summary>
        [NotNull]
        [MaxLength(150)]
        public string Title { get; set; } = string.Empty;

        public string? Description { get; set; } 

        public string? SelectedText { get; set; } 

        public string? TranscriptSegmentId { get; set; }
        
        public int? RelatedStartTimeMs { get; set; }
        public int? RelatedEndTimeMs { get; set; }
        
        /// <summary>
        /// Starts unacknowledged; the time and agent fields stay null until set.
        /// </summary>
        public bool IsAcknowledged { get; set; } = false;
        public DateTime? AcknowledgedAtUtc { get; set; }
        public string? AcknowledgedByAgentId { get; set; }

        public virtual CallLog CallLog { get; set; }
        public virtual User Agent { get; set; }
        public virtual User AcknowledgedByAgent { get; set; }

        public override string ToString()
        {
            return $"CallCoachingTip: {Title} ({TipType})";
        }
    }
}
