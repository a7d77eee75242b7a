using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// A timeline marker / "Moment" in the Call Engagement UI. Only points anchored to a
    /// transcript quote are persisted here.
    /// For <c>agentInfluencedScoring</c> traces, the trigger is <see cref="QuoteSpeaker"/>
    /// and the agent's reaction is <see cref="ReplySpeaker"/>/<see cref="Reply"/> with
    /// <see cref="AgentVerdict"/> set. Every moment records the engagement window it carries
    /// through; bookmark-rule metadata links a saved moment to its originating bookmark event.
    /// </summary>
    public class CallEngagementMoment : EntityIdentity
    {
        /// <summary>
        /// Ties the moment to one scoring result for the call.
        /// </summary>
        public long CallEngagementId { get; set; }

        public Guid CallId { get; set; }

        /// <summary>
        /// Moment category, e.g. customerFeeling, agentInfluencedScoring, customerIceBreak,
        /// engagementSpikeDrop, sustainedHighLow, goalHit, topicReaction.
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// Limited to 120 characters for the card heading.
        /// </summary>
        [Required]
        [MaxLength(120)]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Transcript segment expression IDs anchoring the card's quote block.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? QuoteSegmentIds { get; set; }

        /// <summary>
        /// Defaults to the customer, who is the usual source of a quote.
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string QuoteSpeaker { get; set; } = "customer";

        /// <summary>
        /// Text column, so the quote length is not limited.
        /// </summary>
        [Column(TypeName = "text")]
        public string? Quote { get; set; }

        /// <summary>
        /// Millisecond position on the call timeline.
        /// </summary>
        public int TimeMs { get; set; }

        /// <summary>
        /// Index of the window the moment falls in.
        /// </summary>
        public int WindowIndex { get; set; }

        /// <summary>
        /// Null when there is no reply block.
        /// </summary>
        [MaxLength(40)]
        public string? ReplySpeaker { get; set; }

        /// <summary>
        /// Transcript segment expression IDs anchoring the reply block, when present.
        /// </summary>
        [Column(TypeName = "text[]")]
        public List<string>? ReplySegmentIds { get; set; }

        /// <summary>
        /// Reply text shown under the quote.
        /// </summary>
        [Column(TypeName = "text")]
        public string? Reply { get; set; }

        /// <summary>
        /// Agent-influence verdict, e.g.:
        /// agent responsive, agent responsive, opportunity missed, agent unresponsive.
        /// </summary>
        [MaxLength(80)]
        public string? AgentVerdict { get; set; }

        /// <summary>
        /// UI color for the Moments-strip dot, resolved from the template colour
        /// or defaulted from ScoreDelta.
        /// </summary>
        [MaxLength(16)]
        public string? Colour { get; set; }

        /// <summary>
        /// UI icon token for the Moments-strip dot, resolved from the template
        /// icon or defaulted from ScoreDelta.
        /// </summary>
        [MaxLength(16)]
        public string? Icon { get; set; }

        /// <summary>
        /// Composite moment score: delta from average combined with event severity/prominence.
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// Difference from the call average, kept apart from the composite Score.
        /// </summary>
        public double DeltaVsAverage { get; set; }

        /// <summary>
        /// Saved AgentActivity row that carries this moment.
        /// Set after bookmark trigger/action with bookmarkAssets:Create.
        /// </summary>
        public Guid? BookmarkActivityId { get; set; }

        /// <summary>
        /// BookmarkEvent created from an AgentInfluencedScoring BookmarkRule.
        /// Set when agent-influence bookmark actions produce a saved event.
        /// </summary>
        public Guid? BookmarkEventId { get; set; }

        /// <summary>
        /// BookmarkRule that captured this moment. Authoritative for the scoring template.
        /// </summary>
        public Guid? BookmarkRuleId { get; set; }

        /// <summary>
        /// Unbounded explanation text.
        /// </summary>
        [Column(TypeName = "text")]
        public string? Reason { get; set; }

        /// <summary>
        /// Nullable navigation; CallEngagementId holds the link.
        /// </summary>
        public virtual CallEngagement? CallEngagement { get; set; }
    }
}
