/*
 * Holds one AI analysis result for a call. It records sentiment and confidence, topics, short and
 * detailed summaries, outcome, risk flags and the talk-time split. It also records run details
 * such as model version, processing time and token counts.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Represents AI-generated insights for a specific call log.
    /// </summary>
    public class CallAIInsight : EntityV2
    {
        public Guid CallId { get; set; }
        public CallSentiment OverallSentiment { get; set; }
        public double? SentimentScore { get; set; }
        public double? ConfidenceScore { get; set; }

        public string? PrimaryTopic { get; set; }
        public List<string>? SecondaryTopics { get; set; }

        /// <summary>
        /// Mapped to a PostgreSQL text column, so the column type sets no length limit on the
        /// summary.
        /// </summary>
        [Column(TypeName = "text")]
        public string? SummaryShort { get; set; }

        [Column(TypeName = "text")]
        public string? SummaryDetailed { get; set; }
        public string? CallOutcome { get; set; }
        public List<string>? RiskFlags { get; set; }
        public double? AgentTalkTimePercent { get; set; }
        public double? CustomerTalkTimePercent { get; set; }
        public double? SilencePercent { get; set; }
        public DateTime GeneratedAtUtc { get; set; }
        public string? ModelVersion { get; set; }
        public int? ProcessingTimeMs { get; set; }
        /// <summary>
        /// Token counts are long and default to 0, so they are never null.
        /// </summary>
        public long InputTokens { get; set; } = 0;
        public long OutputTokens { get; set; } = 0;
        public string? RawResponseJson { get; set; }

        public virtual CallLog? CallLog { get; set; }

        /// <summary>
        /// Gives a short debug string with sentiment and score; a null SentimentScore prints as
        /// empty brackets, "()".
        /// </summary>
        public override string ToString()
        {
            return $"CallAIInsight: {OverallSentiment} ({SentimentScore})";
        }
    }
}
