/*
 * Models one entry on a call's activity timeline: the kind of event, who acted, which speaker
 * channel it came from, its text, time span in milliseconds and confidence. It carries optional
 * links to a parent message of the same type and to a bookmark event. Its Metadata is a separate
 * class marked up with Newtonsoft.Json attributes. On that class every known property is left out
 * when null, and any unrecognised JSON properties are kept in Extra so they are written back out.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Represents a single activity on a live or completed call.
    /// </summary>
    public class CallActivityMessage : EntityV2
    {
        public Guid CallId { get; set; }
        public EventCategory EventCategory { get; set; }
        public EventType EventType { get; set; }
        public ActorType ActorType { get; set; }
        /// <summary>
        /// Defaults make a new message agent-visible with Info severity unless these are set.
        /// </summary>
        public MessageVisibility Visibility { get; set; } = MessageVisibility.Agent;
        public MessageSeverity Severity { get; set; } = MessageSeverity.Info;
        public string? ActorAgentId { get; set; }
        public SpeakerChannel Channel { get; set; }
        public string? Content { get; set; } 
        /// <summary>
        /// Optional link to another CallActivityMessage, reachable through the ParentMessage
        /// navigation.
        /// </summary>
        public Guid? ParentMessageId { get; set; } 
        public List<string>? Reactions { get; set; }
        /// <summary>
        /// Start and end are whole milliseconds in int, so they reach at most int.MaxValue ms,
        /// about 24.8 days; either may be null.
        /// </summary>
        public int? StartTimeMs { get; set; } 
        public int? EndTimeMs { get; set; } 
        public Guid? BookmarkEventId { get; set; }
        public double? ConfidenceScore { get; set; } 
        public CallActivityMetadata? Metadata { get; set; }
        public virtual CallLog CallLog { get; set; }
        public virtual User ActorAgent { get; set; }
        public virtual BookmarkEvent? BookmarkEvent { get; set; }
        public virtual CallActivityMessage? ParentMessage { get; set; }

        /// <summary>
        /// Debug text such as "CallActivityMessage: X at 1500ms"; a null StartTimeMs leaves "at
        /// ms".
        /// </summary>
        public override string ToString()
        {
            return $"CallActivityMessage: {EventType} at {StartTimeMs}ms";
        }
    }
    /// <summary>
    /// Loosely typed metadata bag: each property maps to a camelCase JSON name and is written only
    /// when it has a value.
    /// </summary>
    public class CallActivityMetadata
    {
        [JsonProperty("schema", NullValueHandling = NullValueHandling.Ignore)]
        public string? Schema { get; set; }
        [JsonProperty("segmentIndex", NullValueHandling = NullValueHandling.Ignore)]
        public int? SegmentIndex { get; set; }
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public double? Score { get; set; }

        [JsonProperty("scoreDelta", NullValueHandling = NullValueHandling.Ignore)]
        public double? ScoreDelta { get; set; }

        [JsonProperty("scoreState", NullValueHandling = NullValueHandling.Ignore)]
        public string? ScoreState { get; set; }

        /// <summary>
        /// Nullable bool, so a missing "isPartial" is kept apart from an explicit false.
        /// </summary>
        [JsonProperty("isPartial", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsPartial { get; set; }

        /// <summary>
        /// Talk, silence and overlap durations are integer milliseconds; the turn, word and
        /// question counts that follow are plain integers.
        /// </summary>
        [JsonProperty("customerTalkMs", NullValueHandling = NullValueHandling.Ignore)]
        public int? CustomerTalkMs { get; set; }

        [JsonProperty("agentTalkMs", NullValueHandling = NullValueHandling.Ignore)]
        public int? AgentTalkMs { get; set; }

        [JsonProperty("silenceMs", NullValueHandling = NullValueHandling.Ignore)]
        public int? SilenceMs { get; set; }

        [JsonProperty("overlapMs", NullValueHandling = NullValueHandling.Ignore)]
        public int? OverlapMs { get; set; }

        [JsonProperty("customerTurns", NullValueHandling = NullValueHandling.Ignore)]
        public int? CustomerTurns { get; set; }

        [JsonProperty("agentTurns", NullValueHandling = NullValueHandling.Ignore)]
        public int? AgentTurns { get; set; }

        [JsonProperty("customerWords", NullValueHandling = NullValueHandling.Ignore)]
        public int? CustomerWords { get; set; }

        [JsonProperty("agentWords", NullValueHandling = NullValueHandling.Ignore)]
        public int? AgentWords { get; set; }

        [JsonProperty("customerQuestions", NullValueHandling = NullValueHandling.Ignore)]
        public int? CustomerQuestions { get; set; }

        [JsonProperty("riskFlags", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? RiskFlags { get; set; }

        [JsonProperty("signal", NullValueHandling = NullValueHandling.Ignore)]
        public string? Signal { get; set; }
        [JsonProperty("reason", NullValueHandling = NullValueHandling.Ignore)]
        public string? Reason { get; set; }

        /// <summary>
        /// Evidence references are held as strings, not Guids.
        /// </summary>
        [JsonProperty("evidenceSegmentIds", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? EvidenceSegmentIds { get; set; }

        [JsonProperty("scoringVersion", NullValueHandling = NullValueHandling.Ignore)]
        public string? ScoringVersion { get; set; }

        [JsonProperty("provider", NullValueHandling = NullValueHandling.Ignore)]
        public string? Provider { get; set; }

        [JsonProperty("model", NullValueHandling = NullValueHandling.Ignore)]
        public string? Model { get; set; }
        /// <summary>
        /// On deserialisation this receives every JSON property not matched above, and on
        /// serialisation it writes them back out. Values are untyped objects, so readers must check
        /// their runtime type before use.
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, object?>? Extra { get; set; }
    }
}
