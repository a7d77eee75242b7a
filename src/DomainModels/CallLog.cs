/*
 * Records one call with its CRM object, agent, customer phone, routing target, direction, timing,
 * durations and outcome. It also links the call to its party, event, campaign, team, user,
 * recording, video details, AI insight, coaching tips, activity messages and participants. Calls
 * form a tree through ParentCallId, ParentCall and ChildCalls. The three transfer flags are all
 * read from TransferType, so setting that one value drives WasForwarded, WasDiverted and
 * WasTransferred.
 */
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Call;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallLog : EntityV2
{
    public string? RemoteId { get; set; }
    public string CRMObjectId { get; set; }
    public string CRMObjectType { get; set; }
    public string? UserId { get; set; }
    public string? AgentPhone { get; set; }
    public string? TeamId { get; set; }
    public RoutingTargetType? RoutingTargetType { get; set; }
    public string? RoutingTargetId { get; set; }
    public string CustomerPhone { get; set; }
    public string? AgentToAgentPairId { get; set; }
    public Guid? PartyId { get; set; }
    public string Status { get; set; }
    public CallType CallDirection { get; set; }
    public bool AllowedToRecord { get; set; } = true;
    public CallMedium CallMedium { get; set; }
    public int ViewCount { get; set; }
    public Guid? ParentCallId { get; set; }
    public TransferType TransferType { get; set; }
    public string? TransferredToUserId { get; set; }
    public string? TransferredToTeamId { get; set; }
    public string? TransferReason { get; set; }
    public DateTime? TransferredAtUtc { get; set; }
    public int ForwardHopCount { get; set; }
    /// <summary>
    /// WasTransferred is true for any type other than None, so Forward and Divert also set it. For
    /// example, TransferType.Divert gives WasDiverted and WasTransferred true but WasForwarded
    /// false.
    /// </summary>
    public bool WasForwarded => TransferType == TransferType.Forward;
    public bool WasDiverted => TransferType == TransferType.Divert;
    public bool WasTransferred => TransferType != TransferType.None;
    public string? CampaignId { get; set; }
    public string? CallEventId { get; set; }
    public bool IsConferenceCall { get; set; }
    public ConferenceCallStatus? ConferenceCallStatus { get; set; }
    public string? CallOutcome { get; set; }
    public CallRecordWrapUpStatus? CallRecordWrapUpStatus { get; set; }
    public int CallDurationSeconds { get; set; }
    public int RingDurationSeconds { get; set; }
    public int BillableSeconds { get; set; }
    public DateTime? StartedAtUtc { get; set; }
    public DateTime? AnsweredAtUtc { get; set; }
    public DateTime? EndedAtUtc { get; set; }

    /// <summary>
    /// Nullable with no default, so it stays null until it is set.
    /// </summary>
    public List<PartyUpdateInfo>? PartySwitchLogs { get; set; }
    public CallFlow? CallFlow { get; set; }

    // Navigation
    public virtual Party? Party { get; set; } = null!;
    public virtual CallEvent? CallEvent { get; set; } = null!;
    public virtual Campaign? Campaign { get; set; } = null!;
    public virtual Team? Team { get; set; }
    public virtual User? User { get; set; }
    public virtual CallRecording? Recording { get; set; }
    public virtual CallVideoDetails? VideoDetails { get; set; }
    public virtual ICollection<CallActivityMessage> ActivityMessages { get; set; }
    public virtual CallAIInsight? AIInsight { get; set; }
    public virtual ICollection<CallCoachingTip> CoachingTips { get; set; }
    public virtual ICollection<CallParticipant> Participants { get; set; }

    // Parent-child call relationship
    public virtual CallLog? ParentCall { get; set; }
    public virtual ICollection<CallLog>? ChildCalls { get; set; }

    // Transfer destination user/team
    public virtual User? TransferredToUser { get; set; }
    public virtual Team? TransferredToTeam { get; set; }

    public override string ToString()
    {
        // Uses RemoteId when present and falls back to Id when it is null, then adds Status in
        // parentheses, as in "CallLog: abc (Completed)".
        return $"CallLog: {RemoteId ?? Id.ToString()} ({Status})";
    }
}
