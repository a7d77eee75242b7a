/*
 * Entity for one legacy call record. It holds scalar call facts and ids, a loaded callee that is
 * not stored, nested values such as recording, transcript, bookmarks and analysis results, and EF
 * navigations to its user, team, campaign and contact, plus question and next-step collections.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Actions;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Models.CallAnalysis;
using CYVITIX.Service.Datastore.Postgres.Models.MetaData;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Legacy call record: one leg of a call with its callee, recording, transcript, bookmarks and AI results.
/// </summary>
public class CallRecord : Entity
{
    public string RemoteId { get; set; }
    public string UserId { get; set; }
    public string UserName { get; set; }
    public string TeamId { get; set; }
    public string CampaignId { get; set; }
    public string ContactId { get; set; }

    /// <summary>
    /// CalleeId is read together with CalleeType: the same id string can name a user, team,
    /// contact, account or opportunity, and the type says which kind of record it is.
    /// </summary>
    public string CalleeId { get; set; }
    public CalleeType? CalleeType { get; set; }

    /// <summary>
    /// The loaded callee entity (User, Team, Contact, Account or Opportunity); not stored.
    /// </summary>
    [NotMapped]
    public object Callee { get; set; }

    public string CallDirection { get; set; }
    public string Status { get; set; }
    public string CallOutcome { get; set; }
    public string CallMedium { get; set; }
    public string CalledVia { get; set; }
    public string CustomerPhone { get; set; }
    public int CallDuration { get; set; }
    public string ActivityType { get; set; }
    public Enums.CallTargetType? CallTargetType { get; set; }
    /// <summary>
    /// These nullable flags have three states: null means not recorded, which is distinct from
    /// false.
    /// </summary>
    public bool? IsConferenceCall { get; set; }
    public ConferenceCallStatus? ConferenceCallStatus { get; set; }
    public bool? CallWasForwarded { get; set; }
    public bool? CallWasDiverted { get; set; }
    public CallRecordWrapUpStatus? CallRecordWrapUpStatus { get; set; }
    public string AgentToAgentPairId { get; set; }
    public string OpenAICallSummary { get; set; }

    public Note Note { get; set; }
    public Recording RecordingDetails { get; set; }
    public Transcription TranscriptionDetails { get; set; }
    public List<Bookmark> Bookmarks { get; set; }
    public List<ActionItem> ActionItems { get; set; }
    public CYVITIX.Service.Base.Models.CallFlow.CallFlow CallFlow { get; set; }
    public List<CallProgressEvent> CallEvents { get; set; }
    public List<ConferenceCallProgressEvent> ConferenceCallEvents { get; set; }
    /// <summary>
    /// Audit events, contact switches and the analysis results are kept inside this row as jsonb
    /// values, so they load with the record rather than from related tables.
    /// </summary>
    public List<AuditEvent> AuditEvents { get; set; }
    public Topic Topic { get; set; }
    public List<AgentTips> CoachingTips { get; set; }
    public CRMLinkData CrmLinkData { get; set; }
    public List<string> UsersWhoReceivedTheCall { get; set; }
    public CallSentimentAnalysisResult SentimentAnalysis { get; set; }
    public CallEmotionAnalysisResult EmotionAnalysis { get; set; }
    public CallTalkTimeAnalysisResult CallTalkTimeAnalysis { get; set; }
    public List<UserInfo> UserDetails { get; set; }
    public List<string> CallRecordIds { get; set; }
    public Dictionary<string, object> Content { get; set; }
    public List<ContactsSwitch> ContactsSwitch { get; set; }

    /// <summary>
    /// The navigation/id pairs match EF's foreign-key naming convention, so UserId, TeamId,
    /// CampaignId and ContactId serve as keys for these navigations. JsonIgnore stops
    /// System.Text.Json from following them, which would otherwise loop back through, for example,
    /// Campaign.CallRecords.
    /// </summary>
    [JsonIgnore]
    public virtual User User { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }

    [JsonIgnore]
    public virtual Campaign Campaign { get; set; }

    [JsonIgnore]
    public virtual Contact Contact { get; set; }

    /// <summary>
    /// Collections stay null unless the query includes them or lazy loading fills them, because
    /// they have no initializer.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<Question> Questions { get; set; }

    [JsonIgnore]
    public virtual ICollection<NextStep> NextSteps { get; set; }
}
