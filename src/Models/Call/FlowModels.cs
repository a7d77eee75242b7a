/*
 * Describes one call's state as nested plain data. A CallFlow for the parent call holds its
 * routing identifiers, a list of ChildCall legs, each leg's FlowProgressEvent entries, and a
 * CallCapabilities snapshot. The types have no behaviour beyond settable properties and two
 * ToString summaries, so the code that fills them decides ordering and consistency. The child and
 * event lists start empty rather than null, while Metadata and Capabilities start null.
 */
using System.Collections.Generic;

namespace CYVITIX.Service.Base.Models.CallFlow
{
    public class CallFlow
    {
        public string ParentCallSid { get; set; }
        public string CallRecordId { get; set; }
        public string TenantCode { get; set; }
        public string ParentCallStatus { get; set; }
        public string FromNumber { get; set; }
        public string ToNumber { get; set; }
        public string TeamId { get; set; }
        public string UserId { get; set; }
        public string HuntGroupId { get; set; }
        public string CampaignId { get; set; }
        /// <summary>
        /// Starts as an empty list so appends need no null check; ToString still uses ?. because a
        /// setter can assign null here.
        /// </summary>
        public List<ChildCall> ChildCalls { get; set; } = new List<ChildCall>();
        /// <summary>
        /// Kept apart from the children's CallSequenceNo values; nothing in this type keeps them in
        /// step, so whoever adds a ChildCall must also update this counter.
        /// </summary>
        public int LastCallSequnceNo { get; set; }
        public string RouteCode { get; set; }
        /// <summary>
        /// Stored as a string, not a DateTime, so its format is whatever the writer chose; the same
        /// holds for FlowProgressEvent.Timestamp.
        /// </summary>
        public string CreatedOn { get; set; }
        public string CallDirection { get; set; }

        public string ErrorMessage { get; set; }
        public string CustomerName { get; set; }
        public string AgentName { get; set; }
        public string CallMedium { get; set; }

        /// <summary>
        /// Capabilities resolved for the call when its flow was created; null when the call log had
        /// no user.
        /// </summary>
        public CallCapabilities Capabilities { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned, and readers must check it before
        /// indexing.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; }
        public bool IsNeedHelp { get; set; }
        public string RecentSummary { get; set; }
        public string RecentSentiment { get; set; }
        /// <summary>
        /// Reads 0 when no score has been set, which looks the same as a real score of 0.
        /// </summary>
        public double RecentSentimentScore { get; set; }

        /// <summary>
        /// Builds a one-line summary for logs that leaves out names, the From number and child
        /// details, showing only the child count, which prints as empty when the list is null.
        /// </summary>
        public override string ToString()
        {
            return
                $"CallFlow-> ParentSid: {ParentCallSid} , Sequence: {LastCallSequnceNo}, " +
                $"CallRecordId: {CallRecordId}, TenantCode: {TenantCode}, RouteCode: {RouteCode}, " +
                $"TeamId: {TeamId}, To: {ToNumber}, ClildCallsCount : {ChildCalls?.Count} ";
        }
    }

    public class ChildCall
    {
        public string ChildCallSid { get; set; }
        public string UserId { get; set; }
        public int CallSequenceNo { get; set; }
        public int CallDuration { get; set; }
        public string LastSipResponse { get; set; }
        /// <summary>
        /// Events keep the order in which they are added; SequenceNumber orders them only if the
        /// writer sets it consistently.
        /// </summary>
        public List<FlowProgressEvent> ProgressEvents { get; set; } = new List<FlowProgressEvent>();
    }

    public class FlowProgressEvent
    {
        public string ProgressStatus { get; set; }
        public int SequenceNumber { get; set; }
        public string Timestamp { get; set; }
        public string SipResponseCode { get; set; }
        public override string ToString()
        {
            return $"FlowProgressEvent-> ProgressStatus: {ProgressStatus} , Timestamp: {Timestamp}, SequenceNumber: {SequenceNumber}";
        }
    }

    /// <summary>
    /// What a call may do, resolved from license features, role, tenant call settings and user
    /// preferences, and kept on the call flow for the life of the call.
    /// </summary>
    public class CallCapabilities
    {
        /// <summary>
        /// Records when this snapshot was taken; nothing in this type refreshes the values below,
        /// so they can go stale during a long call.
        /// </summary>
        public DateTime ResolvedAtUtc { get; set; }
        public int RemainingAllowedBookmark { get; set; }
        public string LanguageCode { get; set; }

        public bool QuestionDetectionEnabled { get; set; }
        public bool FormFillingEnabled { get; set; }
        public bool AIBookmarkDetectionEnabled { get; set; }
        public bool CallRecordingEnabled { get; set; }
        public bool CallListeningEnabled { get; set; }
        public bool CallAISummaryEnabled { get; set; }
        public bool ContextualAIFeaturesEnabled { get; set; }
        public bool SpeechToTextProcessingEnabled { get; set; }
        public bool AutomatedBookmarkingEnabled { get; set; }
        public bool ManualBookmarkingEnabled { get; set; }
        public bool RttEnabled { get; set; }
        public bool PCIDetectionEnabled { get; set; }
        public bool RealtimeSummaryEnabled { get; set; }
        public bool RealtimeSentimentEnabled { get; set; }
        public bool NextStepsEnabled { get; set; }
        public bool EngagementEnabled { get; set; }

        /// <summary>
        /// These recording settings sit apart from the feature flags above; the meaning and unit of
        /// SkipCallDurationValue come from the code that reads it.
        /// </summary>
        public bool RecordAndTranscriptCallsEnable { get; set; }
        public int SkipCallDurationValue { get; set; }
        public bool PartyRecordAndTranscriptCallsEnabled { get; set; }
        public bool PauseRecordingAndTranscriptForCallsOnHold { get; set; }
    }
}
