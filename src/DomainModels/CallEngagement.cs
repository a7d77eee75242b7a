using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// One stored engagement scoring result for a call.
    /// The engine writes scoring moments with quote and reply speaker segment IDs.
    /// The bookmark pipeline later writes the saved activity, bookmark event, and rule IDs.
    /// </summary>
    public class CallEngagement : EntityIdentity
    {
        /// <summary>
        /// Several scoring results can exist per call, for example one per run.
        /// </summary>
        public Guid CallId { get; set; }

        /// <summary>
        /// The effective scoring configuration used for this job.
        /// </summary>
        public Dictionary<string, object?>? ScoringConfiguration { get; set; }

        /// <summary>
        /// Scoring/composer version.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string ScoringVersion { get; set; } = string.Empty;

        /// <summary>
        /// Whole-call engagement engine version.
        /// </summary>
        public string? EngineVersion { get; set; }

        /// <summary>
        /// Optional narrative/semanticMomentsAndTopics provider name.
        /// </summary>
        public string? Provider { get; set; }

        /// <summary>
        /// Optional narrative/semanticMomentsAndTopics model name.
        /// </summary>
        public string? Model { get; set; }

        #region NEW Column for  Call Engagement production
        /// <summary>
        /// complete = all engines succeeded
        /// partial = partial result, reasons are shown in error column
        /// failed = engine failed. user will receive error obeject
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Status { get; set; } = "partial";

        /// <summary>
        /// complete = Claude returned semantic JSON
        /// partial = Claude ran but fallback occurred
        /// skipped = no semantic stage configured
        /// failed = semanticto failed
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string SemanticStatus { get; set; } = "skipped";

        /// <summary>
        /// complete = waveform/silence/overlap available
        /// unavailable = audio features unavailable/failed
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string AudioStatus { get; set; } = "unavailable";
        #endregion

        /// <summary>
        /// Windows come from DurationMs, WindowMs and StepMs; for example 60000 ms with a 15000 ms
        /// window and a 5000 ms step gives about 10 windows.
        /// </summary>
        public int DurationMs { get; set; }

        /// <summary>
        /// Length of each rolling window in milliseconds.
        /// </summary>
        public int WindowMs { get; set; }

        /// <summary>
        /// How far each window moves on; a step smaller than WindowMs makes the windows overlap.
        /// </summary>
        public int StepMs { get; set; }

        /// <summary>
        /// Stored count of windows, expected to match the Windows rows.
        /// </summary>
        public int WindowCount { get; set; }

        #region Running Average
        /// <summary>
        /// {"customerScore":82.40,"customerConfidence":0.91,"trajectory":"rising","band":"High","riskFlags":["low_risk"]}
        /// </summary>
        public double CustomerScore { get; set; }

        /// <summary>
        /// Confidence between 0 and 1 for CustomerScore.
        /// </summary>
        public double CustomerConfidence { get; set; }

        // Running score trajectory over the call (e.g. "stable", "rising", "falling", "volatile").
        [Column(TypeName = "text")]
        public string? Trajectory { get; set; }

        // Coarse engagement band derived from the score (e.g. "high", "moderate", "low").
        [Column(TypeName = "text")]
        public string? Band { get; set; }

        // The risk flags raised for the customer across the whole call.
        [Column(TypeName = "text[]")]
        public List<string>? RiskFlags { get; set; }

        /// <summary>
        /// {"agentScore":74.10,"agentConfidence":0.92}
        /// </summary>
        public double? AgentScore { get; set; }

        /// <summary>
        /// Null when no agent score was produced, unlike the customer fields, which always hold a
        /// value.
        /// </summary>
        public double? AgentConfidence { get; set; }
        /// <summary>
        /// Postgres array column; needs the Npgsql provider.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? AgentRiskFlags { get; set; }

        /// <summary>
        /// {"headline":"Customer became more positive then ended with lower closing energy","narrative":"The customer started positively...","topicsUp":[{"timeMs":4600,"topic":"pricing"}],"topicsDown":[{"timeMs":21400,"topic":"billing issue"}]}
        /// </summary>
        public string? Headline { get; set; }

        /// <summary>
        /// Mapped as text, so its length is not limited.
        /// </summary>
        [Column(TypeName = "text")]
        public string? Narrative { get; set; }

        // Topics carried into the call opening that helped engagement.
        [Column(TypeName = "jsonb")]
        public List<EngagementTopic>? TopicsUp { get; set; }

        // Topics carried into the call opening that dragged engagement down.
        [Column(TypeName = "jsonb")]
        public List<EngagementTopic>? TopicsDown { get; set; }

        #endregion

        #region VAD
        /// <summary>
        /// The four percentages describe shares of call time; overlap can make talk shares add up
        /// to more than 100.
        /// </summary>
        public double AgentTalkPercent { get; set; }

        public double CustomerTalkPercent { get; set; }

        public double SilencePercent { get; set; }

        public double OverlapPercent { get; set; }

        /// <summary>
        /// [ { startMs: 3200, endMs: 8100, speaker: "agent" }, .. ]
        /// </summary>
        public List<EngagementSpeakerTurn>? SpeakerTurns { get; set; }
        #endregion

        /// <summary>
        /// The time that the scoring result was persisted.
        /// </summary>
        public DateTime? ScoredAt { get; set; }

        #region Navigations
        /// <summary>
        /// Child rows keyed by CallEngagementId.
        /// </summary>
        public virtual ICollection<CallEngagementWindow> Windows { get; set; }

        public virtual ICollection<CallEngagementEvent> Events { get; set; }

        public virtual ICollection<CallEngagementMoment> Moments { get; set; }

        #endregion
    }

    /// <summary>
    /// One voice-activity turn; StartMs and EndMs are milliseconds from the call start.
    /// </summary>
    public class EngagementSpeakerTurn
    {
        public int StartMs { get; set; }
        public int EndMs { get; set; }
        public string Speaker { get; set; } = string.Empty;
    }
    /// <summary>
    /// TimeMs is optional, so topics without a timestamp can still be stored.
    /// </summary>
    public class EngagementTopic
    {
        public int? TimeMs { get; set; }
        public string Topic { get; set; } = string.Empty;
    }
}
