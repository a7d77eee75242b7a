using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// A call-level event detected by the engagement engine (spike, drop, sustained high/low, or a goal hit).
    /// Used to anchor moment cards to specific points in the call timeline.
    /// </summary>
    public class CallEngagementEvent : EntityIdentity
    {
        /// <summary>
        /// Ties the event to one scoring result, since a call can have several.
        /// </summary>
        public long CallEngagementId { get; set; }

        /// <summary>
        /// Repeats the call id so events can be queried without a join.
        /// </summary>
        public Guid CallId { get; set; }

        /// <summary>
        /// Event type, e.g. "spike", "drop", "highStart", "highEnd", "lowStart", "lowEnd", "goalHit".
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Index of the CallEngagementWindow where the event was found.
        /// </summary>
        public int WindowIndex { get; set; }

        /// <summary>
        /// Millisecond span of the event within the call.
        /// </summary>
        public int StartMs { get; set; }

        public int EndMs { get; set; }

        /// <summary>
        /// Event severity: Warning or Info.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Severity { get; set; } = "Info";

        /// <summary>
        /// Detector confidence for this event, in the range 0..1.
        /// </summary>
        public double Confidence { get; set; }

        /// <summary>
        /// Unbounded text explaining the event.
        /// </summary>
        [Column(TypeName = "text")]
        public string? Reason { get; set; }

        /// <summary>
        /// Transcript segment expression IDs supporting the event.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? EvidenceSegmentIds { get; set; }

        /// <summary>
        /// Change in score that triggered the event, when applicable (spike/drop).
        /// </summary>
        public double? ScoreDelta { get; set; }

        /// <summary>
        /// Nullable navigation; the long key above still holds the link.
        /// </summary>
        public virtual CallEngagement? CallEngagement { get; set; }
    }
}
