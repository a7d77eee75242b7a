using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Durable dashboard-owned job state for whole-call engagement scoring.
    /// One row is keyed by CallId so message order no longer decides readiness.
    /// </summary>
    public class CallEngagementJob : EntityIdentity
    {
        /// <summary>
        /// One row per call, so lookups by CallId should hit a unique index.
        /// </summary>
        public Guid CallId { get; set; }

        /// <summary>
        /// Human/provider call identifier from the engagement envelope.
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string CallRecordId { get; set; }

        /// <summary>
        /// waiting → transcript-ready → summary-ready → audio-ready → analysing →
        /// analysed-with-audio → scored, or delayed/failed.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string Status { get; set; } = "waiting";

        /// <summary>
        /// Each stage sets its own timestamp, and readiness is judged from these rather than from
        /// message order.
        /// </summary>
        public DateTime? TranscriptReadyAt { get; set; }

        public DateTime? SummaryReadyAt { get; set; }

        public DateTime? AudioReadyAt { get; set; }

        /// <summary>
        /// When CallEngagement:Analysis completed, including degraded outcomes.
        /// This is deliberately not the same as ScoredAt, which belongs to
        /// CallEngagement:Score after naming/bookmark evaluation.
        /// </summary>
        public DateTime? AnalysedWithAudioAt { get; set; }

        /// <summary>
        /// Audio locations used once AudioReadyAt is set.
        /// </summary>
        public string? MicBlobUrl { get; set; }

        public string? SpeakerBlobUrl { get; set; }

        [MaxLength(200)]
        public string? CallDirection { get; set; }

        [MaxLength(200)]
        public string? CallMedium { get; set; }

        public int? DurationMs { get; set; }

        /// <summary>
        /// Null until the licence check has run; see LicenceCheckedAt.
        /// </summary>
        public bool? EngagementEnabled { get; set; }

        [MaxLength(200)]
        public string? LicenceSource { get; set; }

        public DateTime? LicenceCheckedAt { get; set; }

        /// <summary>
        /// Normalised semanticMomentsAndTopics intelligence, including SummaryAndCoaching when it was available.
        /// </summary>
        [Column(TypeName = "jsonb")]
        public Dictionary<string, object?>? SemanticOutput { get; set; }

        /// <summary>
        /// Free-text status with more room than CallEngagement.SemanticStatus, whose column is 20
        /// characters.
        /// </summary>
        [MaxLength(80)]
        public string? SemanticStatus { get; set; }

        [MaxLength(100)]
        public string? SemanticProvider { get; set; }

        [MaxLength(200)]
        public string? SemanticModel { get; set; }

        /// <summary>
        /// Id of the last dispatched analysis job, so stale replies can be told apart.
        /// </summary>
        public Guid? LastJobId { get; set; }

        public DateTime? LastJobSentAt { get; set; }

        /// <summary>
        /// Engine version used for the last run.
        /// </summary>
        [MaxLength(50)]
        public string? EngineVersion { get; set; }

        /// <summary>
        /// Number of analysis attempts made by this dashboard.
        /// </summary>
        public int Attempts { get; set; }

        /// <summary>
        /// Bounded durable retry time. The client audio wait is separate and ends at AudioWaitMs.
        /// </summary>
        public DateTime? NextAttemptAt { get; set; }

        /// <summary>
        /// Unbounded text holding the latest failure.
        /// </summary>
        [Column(TypeName = "text")]
        public string? LastError { get; set; }

        /// <summary>
        /// Set when the score is saved; distinct from AnalysedWithAudioAt.
        /// </summary>
        public DateTime? ScoredAt { get; set; }
    }
}
