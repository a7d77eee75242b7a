/*
 * Flat data carrier describing one call for the CRM sync: call facts, owner, callee, agent, links,
 * AI output, and note or task content, with no behaviour of its own.
 */
namespace CYVITIX.Service.Base.Models.SfSync;

/// <summary>
/// What is sent to the CRM for a call; each event builder fills only the fields it carries and
/// leaves the rest null.
/// </summary>
public class SFSyncPayload
{
    public string CallRemoteId { get; set; }
    public string CallDirection { get; set; }
    public string CallStatus { get; set; }
    public string CallOutcome { get; set; }
    /// <summary>
    /// Value-type fields can't be null. An event that doesn't set them sends 0 here, and false for
    /// IsConferenceCall and IsAgentToAgent, so a receiver cannot tell an unset value from a real
    /// one.
    /// </summary>
    public int CallDurationInSeconds { get; set; }
    /// <summary>
    /// Nullable, unlike the duration, so an unset start time stays null.
    /// </summary>
    public DateTime? CallStartTime { get; set; }
    public string CallMedium { get; set; }
    public string ActivityType { get; set; }

    public string UserId { get; set; }
    public string TeamId { get; set; }
    public bool IsConferenceCall { get; set; }
    public string TransferType { get; set; }
    public bool IsAgentToAgent { get; set; }

    public string CalleeId { get; set; }
    public string CalleeType { get; set; }
    public string CalleeRemoteId { get; set; }
    public string CustomerPhone { get; set; }
    public string CalleeName { get; set; }

    public string AgentPhone { get; set; }
    public string AgentEmail { get; set; }
    public string AgentSalesforceId { get; set; }
    public string AgentDisplayName { get; set; }

    public string CallDetailsUrl { get; set; }
    public string RecordingUrl { get; set; }

    public string ConversationSummary { get; set; }
    public string Sentiment { get; set; }
    public string CoachingTips { get; set; }
    public string LeadingTopics { get; set; }

    public string Note { get; set; }
    public string ExistingTaskRemoteId { get; set; }
    public List<SFBookmarkPayload> Bookmarks { get; set; }
}
