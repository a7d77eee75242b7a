using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// A scored rolling window within a call.
    /// 
    /// Customer scoring uses <see cref="CustomerScore"/>, <see cref="CustomerConfidence"/>,
    /// <see cref="CustomerSubScores"/>, and customer/neutral <see cref="Features"/>. Its
    /// average (all <see cref="IsPartial"/> windows excluded) player as the Call Metadata.
    /// Narrative topics never contribute here.
    /// </summary>
    public class CallEngagementWindow : EntityIdentity
    {
        /// <summary>
        /// Windows belong to one scoring result; Index orders them within it.
        /// </summary>
        public long CallEngagementId { get; set; }

        public Guid CallId { get; set; }

        /// <summary>
        /// Zero-based order is not enforced here; sort by Index rather than by id.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// For example Index 2 with a 15000 ms window and a 5000 ms step gives 10000 to 25000 ms.
        /// </summary>
        public int StartMs { get; set; }

        public int EndMs { get; set; }

        /// <summary>
        /// True for the preliminary ~15s window scored after the first ~5s of the call;
        /// excluded from the call-level averages.
        /// </summary>
        public bool IsPartial { get; set; }

        #region Customer Score columns
        // Discriminates a normal scoring window from scoring-neutral "chat" material (post-call small talk). Chat windows keep the
        // transcript/duration/word-count/VAD data so downstream consumers can render or
        // replay them, but are excluded from scoring averages, events, coaching, and moments.
        [Required]
        [MaxLength(50)]
        public string Kind { get; set; } = "scoring";
        /// <summary>
        /// Kind decides whether this score counts toward averages; chat windows are left out.
        /// </summary>
        public double CustomerScore { get; set; }

        /// <summary>
        /// Confidence between 0 and 1.
        /// </summary>
        public double CustomerConfidence { get; set; }

        /// <summary>
        /// {"tone":58.20,"emotion":61.10,"intent":66.90,"hesitation":70.50,"engagement":83.70}
        /// </summary>
        public Dictionary<string, double?>? CustomerSubScores { get; set; }
        #endregion

        #region Agent Score columns
        /// <summary>
        /// Null when the agent was not scored for this window.
        /// </summary>
        public double? AgentScore { get; set; }

        public double? AgentConfidence { get; set; }
        /// <summary>
        /// {"politeness" : 90, "empathy" : 90, "resolution":80 ...}
        /// </summary>
        public Dictionary<string, double?>? AgentSubScores { get; set; }
        #endregion

        /// <summary>
        /// Raw extracted features underpinning the scores (e.g. token counts, question counts, VAD-derived timings), covering both the customer and agent profiles.
        /// </summary>
        [Column(TypeName = "jsonb")]
        public Dictionary<string, object?>? Features { get; set; }

        /// <summary>
        /// Risk flags raised for the customer in this window. Used by the player to highlight risk briefly
        /// as a window enters and leaves the call.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? RiskFlags { get; set; }

        /// <summary>
        /// Postgres text array, the agent-side counterpart of RiskFlags.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? AgentRiskFlags { get; set; }

        /// <summary>
        /// Nullable navigation; the long key holds the link.
        /// </summary>
        public virtual CallEngagement? CallEngagement { get; set; }
    }
}
