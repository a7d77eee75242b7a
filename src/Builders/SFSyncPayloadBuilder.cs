/*
 * Turns a stored call, either a CallRecord or a CallLog, into an SFSyncPayload for CRM sync, with
 * one family of builders per source type. The full builders fill every call, party, agent, insight
 * and bookmark field. The per-event builders fill only the fields that stage produces and leave
 * the rest at SFSyncPayload's defaults. Private helpers flatten nested or JSON-encoded data into
 * plain strings or bookmark payload lists, turning parse failures into empty or raw text instead
 * of throwing. For CallLog sources, ResolveCrmCallResult picks the outcome from the
 * crmCallResultSource setting; HasRecording and IsNonConnectedCall are predicates callers can use
 * to choose a path, and the class holds no state.
 */
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVITIX.Service.Base.Models.SfSync;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Actions;
using Bookmark = CYVITIX.Service.Datastore.Postgres.Models.Call.Bookmark;
using CalleeDetails = CYVITIX.Service.Datastore.Postgres.Models.Call.CalleeDetails;

namespace CYVITIX.Service.Datastore.Postgres.Builders;

/// <summary>
/// Built-in builder for SFSyncPayload from CallRecord (sync system standard)
/// </summary>
public static class SFSyncPayloadBuilder
{
    /// <summary>
    /// Build SFSyncPayload from CallRecord (complete call record)
    /// </summary>
    public static SFSyncPayload BuildFromCallRecord(CallRecord callRecord, User? agent = null, Client? client = null)
    {
        // Every text field falls back to empty, so the payload carries no null strings. The agent
        // display name falls back to the record's UserName when no agent is passed, and the
        // details URL is empty when client is null or has no ApplicationUrl.
        return new SFSyncPayload
        {
            // Primary identifier
            CallRemoteId = callRecord.RemoteId ?? string.Empty,

            // Call details
            CallDirection = callRecord.CallDirection ?? string.Empty,
            CallStatus = callRecord.Status ?? string.Empty,
            CallOutcome = callRecord.CallOutcome ?? string.Empty,
            CallDurationInSeconds = callRecord.CallDuration,
            CallStartTime = callRecord.CreatedDate,
            CallMedium = callRecord.CallMedium ?? string.Empty,
            ActivityType = callRecord.ActivityType ?? string.Empty,

            // Callee information
            CalleeId = callRecord.CalleeId ?? string.Empty,
            CalleeType = callRecord.CalleeType?.ToString() ?? string.Empty,
            CalleeRemoteId = GetCalleeRemoteId(callRecord),

            // Call Parties
            CustomerPhone = callRecord.CustomerPhone ?? string.Empty,
            CalleeName = GetCalleeName(callRecord),

            // Agent information
            AgentPhone = callRecord.CalledVia ?? string.Empty,
            AgentEmail = agent?.Email ?? string.Empty,
            AgentSalesforceId = agent?.AuthInfo?.ProviderUserId ?? string.Empty,
            AgentDisplayName = agent?.DisplayName ?? callRecord.UserName ?? string.Empty,

            // Call URL (only if client available)
            CallDetailsUrl = BuildCallDetailsUrl(callRecord, client),

            // Recording
            RecordingUrl = callRecord.RecordingDetails?.RecordingUrl ?? string.Empty,

            // AI Insights
            ConversationSummary = ExtractSummaryText(callRecord.OpenAICallSummary),
            Sentiment = ExtractSentiment(callRecord.OpenAICallSummary),
            CoachingTips = FormatCoachingTips(callRecord.CoachingTips),
            LeadingTopics = ExtractLeadingTopics(callRecord.OpenAICallSummary),

            // Note
            Note = callRecord.Note?.PlainText ?? string.Empty,

            // Existing Salesforce activity when the call was already synced
            ExistingTaskRemoteId = callRecord.CrmLinkData?.CallTaskRemoteId ?? string.Empty,

            // Bookmarks
            Bookmarks = BuildBookmarks(callRecord.Bookmarks, callRecord.ActionItems),

            // Agent-to-Agent flag
            IsAgentToAgent = CalleeDetails.IsAgentToAgentCalleeType(callRecord.CalleeType)
        };
    }

    /// <summary>
    /// Build SFSyncPayload for CallCompleted event (includes conference call and transfer info)
    /// </summary>
    public static SFSyncPayload BuildForCallCompleted(CallRecord callRecord, User? agent = null, Client? client = null)
    {
        // Carries the same call and party fields as BuildFromCallRecord plus user, team,
        // conference and transfer data, but no recording, insight or bookmark fields. TransferType
        // is Forward when CallWasForwarded is true, otherwise Divert when CallWasDiverted is true,
        // otherwise None, with null flags read as false; for example, both flags true gives
        // Forward.
        return new SFSyncPayload
        {
            // Primary identifier
            CallRemoteId = callRecord.RemoteId ?? string.Empty,

            // Call details
            CallDirection = callRecord.CallDirection ?? string.Empty,
            CallStatus = callRecord.Status ?? string.Empty,
            CallOutcome = callRecord.CallOutcome ?? string.Empty,
            CallDurationInSeconds = callRecord.CallDuration,
            CallStartTime = callRecord.CreatedDate,
            CallMedium = callRecord.CallMedium ?? string.Empty,
            ActivityType = callRecord.ActivityType ?? string.Empty,

            // User/Agent information
            UserId = callRecord.UserId ?? string.Empty,
            TeamId = callRecord.TeamId ?? string.Empty,

            // Conference call and transfer info
            IsConferenceCall = callRecord.IsConferenceCall ?? false,
            TransferType = callRecord.CallWasForwarded ?? false
                ? TransferType.Forward.ToString()
                : callRecord.CallWasDiverted ?? false
                    ? TransferType.Divert.ToString()
                    : TransferType.None.ToString(),

            // Agent-to-Agent flag
            IsAgentToAgent = CalleeDetails.IsAgentToAgentCalleeType(callRecord.CalleeType),

            // Callee information
            CalleeId = callRecord.CalleeId ?? string.Empty,
            CalleeType = callRecord.CalleeType?.ToString() ?? string.Empty,
            CalleeRemoteId = GetCalleeRemoteId(callRecord),

            // Call Parties
            CustomerPhone = callRecord.CustomerPhone ?? string.Empty,
            CalleeName = GetCalleeName(callRecord),

            // Agent information
            AgentPhone = callRecord.CalledVia ?? string.Empty,
            AgentEmail = agent?.Email ?? string.Empty,
            AgentSalesforceId = agent?.AuthInfo?.ProviderUserId ?? string.Empty,
            AgentDisplayName = agent?.DisplayName ?? callRecord.UserName ?? string.Empty,

            // Call URL (only if client available)
            CallDetailsUrl = BuildCallDetailsUrl(callRecord, client),

            // Note
            Note = callRecord.Note?.PlainText ?? string.Empty,

            // Existing Salesforce activity when the call was already synced
            ExistingTaskRemoteId = callRecord.CrmLinkData?.CallTaskRemoteId ?? string.Empty
        };
    }


    /// <summary>
    /// Build SFSyncPayload for RecordingCompleted event
    /// </summary>
    public static SFSyncPayload BuildForRecordingCompleted(CallRecord callRecord)
    {
        // Only the recording URL is set; all other properties keep their defaults.
        return new SFSyncPayload
        {
            RecordingUrl = callRecord.RecordingDetails?.RecordingUrl ?? string.Empty
        };
    }

    /// <summary>
    /// Build SFSyncPayload for AiSummaryCompleted event
    /// </summary>
    public static SFSyncPayload BuildForAiSummaryCompleted(CallRecord callRecord)
    {
        // Fills only the insight fields. All of them except coaching tips are parsed from the same
        // summary JSON string.
        return new SFSyncPayload
        {
            ConversationSummary = ExtractSummaryText(callRecord.OpenAICallSummary),
            Sentiment = ExtractSentiment(callRecord.OpenAICallSummary),
            CoachingTips = FormatCoachingTips(callRecord.CoachingTips),
            LeadingTopics = ExtractLeadingTopics(callRecord.OpenAICallSummary)
        };
    }

    /// <summary>
    /// Build SFSyncPayload for BookmarksCompleted event
    /// </summary>
    public static SFSyncPayload BuildForBookmarksCompleted(CallRecord callRecord)
    {
        // Sets only the bookmark list; BuildBookmarks drops rejected bookmarks.
        return new SFSyncPayload
        {
            Bookmarks = BuildBookmarks(callRecord.Bookmarks, callRecord.ActionItems)
        };
    }

    /// <summary>
    /// Whether the CRM <c>CallOutcome</c> integration field follows AI or manual <see cref="CallLog.CallOutcome"/>.
    /// Only the value <c>AI</c>; any other value (including empty) means manual.
    /// </summary>
    public static string ResolveCrmCallResult(CallLog callLog, string? crmCallResultSource)
    {
        if (IsAiCrmCallResultSource(crmCallResultSource))
        {
            // In AI mode a log with no AIInsight gives an empty outcome rather than falling back
            // to the manual CallOutcome.
            return callLog.AIInsight?.CallOutcome ?? string.Empty;
        }

        return callLog.CallOutcome ?? string.Empty;
    }

    public static bool IsAiCrmCallResultSource(string? crmCallResultSource)
    {
        // The match is trimmed and case-insensitive, so " ai " and "Ai" select AI, while null,
        // empty or any other text does not.
        return string.Equals(crmCallResultSource?.Trim(), "AI", StringComparison.OrdinalIgnoreCase);
    }
    public static SFSyncPayload BuildFromCallLog(CallLog callLog, User? agent = null, Client? client = null, ICollection<BookmarkEvent>? bookmarkEvents = null, string? crmCallResultSource = null)
    {
        // Start time prefers StartedAtUtc and falls back to CreatedDate, and ActivityType is
        // always Call. The callee id, type, remote id and name all come from the linked Party. The
        // summary takes SummaryDetailed unless it is null, so an empty detailed summary is sent
        // even when a short one exists. AgentDisplayName has no fallback besides the agent, and
        // bookmarks come from the bookmarkEvents argument rather than from the log.
        return new SFSyncPayload
        {
            // Primary identifier
            CallRemoteId = callLog.RemoteId ?? string.Empty,

            // Call details
            CallDirection = callLog.CallDirection.ToString(),
            CallStatus = callLog.Status ?? string.Empty,
            CallOutcome = ResolveCrmCallResult(callLog, crmCallResultSource),
            CallDurationInSeconds = callLog.CallDurationSeconds,
            CallStartTime = callLog.StartedAtUtc ?? callLog.CreatedDate,
            CallMedium = callLog.CallMedium.ToString(),
            ActivityType = ActivityType.Call.ToString(),

            // Callee information
            CalleeId = callLog.PartyId?.ToString() ?? string.Empty,
            CalleeType = callLog.Party?.Type.ToString() ?? string.Empty,
            CalleeRemoteId = GetCalleeRemoteIdFromParty(callLog.Party),

            // Call Parties
            CustomerPhone = callLog.CustomerPhone ?? string.Empty,
            CalleeName = callLog.Party?.DisplayName ?? string.Empty,

            // Agent information
            AgentPhone = callLog.AgentPhone ?? string.Empty,
            AgentEmail = agent?.Email ?? string.Empty,
            AgentSalesforceId = agent?.AuthInfo?.ProviderUserId ?? string.Empty,
            AgentDisplayName = agent?.DisplayName ?? string.Empty,

            // Call URL (only if client available)
            CallDetailsUrl = BuildCallDetailsUrl(callLog, client),

            // Recording
            RecordingUrl = callLog.Recording?.RecordingUrl ?? string.Empty,

            // AI Insights
            ConversationSummary = callLog.AIInsight?.SummaryDetailed ?? callLog.AIInsight?.SummaryShort ?? string.Empty,
            Sentiment = callLog.AIInsight?.OverallSentiment.ToString() ?? string.Empty,
            CoachingTips = FormatCoachingTipsFromCallCoachingTips(callLog.CoachingTips),
            LeadingTopics = GetLeadingTopicsFromAIInsight(callLog.AIInsight),

            // Note
            Note = GetNoteFromActivityMessages(callLog.ActivityMessages),

            ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty,

            // Bookmarks
            Bookmarks = BuildBookmarksFromBookmarkEvents(bookmarkEvents)
        };
    }

    /// <summary>
    /// Build SFSyncPayload for CallCompleted event from CallLog entity
    /// </summary>
    public static SFSyncPayload BuildForCallCompleted(CallLog callLog, User? agent = null, Client? client = null, string? crmCallResultSource = null)
    {
        // CallLog counterpart of the CallRecord call-completed builder. The conference flag and
        // transfer type are read directly from the log, and CallOutcome follows
        // crmCallResultSource through ResolveCrmCallResult. Recording, insight and bookmark fields
        // are left unset.
        return new SFSyncPayload
        {
            // Primary identifier
            CallRemoteId = callLog.RemoteId ?? string.Empty,

            // Call details
            CallDirection = callLog.CallDirection.ToString(),
            CallStatus = callLog.Status ?? string.Empty,
            CallOutcome = ResolveCrmCallResult(callLog, crmCallResultSource),
            CallDurationInSeconds = callLog.CallDurationSeconds,
            CallStartTime = callLog.StartedAtUtc ?? callLog.CreatedDate,
            CallMedium = callLog.CallMedium.ToString(),
            ActivityType = ActivityType.Call.ToString(),

            // User/Agent information
            UserId = callLog.UserId ?? string.Empty,
            TeamId = callLog.TeamId ?? string.Empty,

            // Conference call and transfer info
            IsConferenceCall = callLog.IsConferenceCall,
            TransferType = callLog.TransferType.ToString(),

            // Callee information
            CalleeId = callLog.PartyId?.ToString() ?? string.Empty,
            CalleeType = callLog.Party?.Type.ToString() ?? string.Empty,
            CalleeRemoteId = GetCalleeRemoteIdFromParty(callLog.Party),

            // Call Parties
            CustomerPhone = callLog.CustomerPhone ?? string.Empty,
            CalleeName = callLog.Party?.DisplayName ?? string.Empty,

            // Agent information
            AgentPhone = callLog.AgentPhone ?? string.Empty,
            AgentEmail = agent?.Email ?? string.Empty,
            AgentSalesforceId = agent?.AuthInfo?.ProviderUserId ?? string.Empty,
            AgentDisplayName = agent?.DisplayName ?? string.Empty,

            // Call URL (only if client available)
            CallDetailsUrl = BuildCallDetailsUrl(callLog, client),

            // Note
            Note = GetNoteFromActivityMessages(callLog.ActivityMessages),

            ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty
        };
    }

    /// <summary>
    /// Build SFSyncPayload for RecordingCompleted event from CallLog entity
    /// </summary>
    public static SFSyncPayload BuildForRecordingCompleted(CallLog callLog)
    {
        // Only the recording URL is set; a log with no Recording gives an empty string.
        return new SFSyncPayload
        {
            RecordingUrl = callLog.Recording?.RecordingUrl ?? string.Empty
        };
    }

    /// <summary>
    /// Build SFSyncPayload for AiSummaryCompleted event from CallLog entity
    /// </summary>
    public static SFSyncPayload BuildForAiSummaryCompleted(CallLog callLog, string? crmCallResultSource = null)
    {
        // Besides the insight fields, this also carries CallOutcome and ExistingTaskRemoteId. The
        // outcome reflects the AI value when the source setting is AI.
        return new SFSyncPayload
        {
            ConversationSummary = callLog.AIInsight?.SummaryDetailed ?? callLog.AIInsight?.SummaryShort ?? string.Empty,
            Sentiment = callLog.AIInsight?.OverallSentiment.ToString() ?? string.Empty,
            CoachingTips = FormatCoachingTipsFromCallCoachingTips(callLog.CoachingTips),
            LeadingTopics = GetLeadingTopicsFromAIInsight(callLog.AIInsight),
            // Add other call fields for calls without recordings (AI reflects when CRM:CallResultSource = AI).
            CallOutcome = ResolveCrmCallResult(callLog, crmCallResultSource),
            ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty
        };
    }

    /// <summary>
    /// Build SFSyncPayload for BookmarksCompleted event from CallLog entity
    /// </summary>
    public static SFSyncPayload BuildForBookmarksCompleted(CallLog callLog, ICollection<BookmarkEvent>? bookmarkEvents = null)
    {
        // ExistingTaskRemoteId travels with the bookmarks. With no bookmark events the list is
        // empty rather than null.
        return new SFSyncPayload
        {
            Bookmarks = BuildBookmarksFromBookmarkEvents(bookmarkEvents),
            ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty
        };
    }

    /// <summary>
    /// Build a full SFSyncPayload for CallWrapUp event from CallLog entity.
    /// This is used for non-recording calls.
    /// </summary>
    public static SFSyncPayload BuildForCallWrapUp(CallLog callLog, string? notePlainText = null, string? crmCallResultSource = null)
    {
        // A non-blank notePlainText argument wins and is trimmed; otherwise the note is rebuilt
        // from the log's Note activity messages. For example, "  wrap up  " becomes "wrap up",
        // while "   " falls through to the messages.
        var note = !string.IsNullOrWhiteSpace(notePlainText) ? notePlainText!.Trim() : GetNoteFromActivityMessages(callLog.ActivityMessages);

        // Only note, outcome, duration and existing task id are set.
        return new SFSyncPayload
        {
            // Note
            Note = note,

            // Add CallOutcome for non-recording calls
            CallOutcome = ResolveCrmCallResult(callLog, crmCallResultSource),

            // Add CallDurationInSeconds for non-recording calls
            CallDurationInSeconds = callLog.CallDurationSeconds,

            ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty
        };
    }

    /// <summary>
    /// Build SFSyncPayload for RocketVideoCallCompleted event
    /// Includes Rocket.Video specific fields like sentiment and topics discussed
    /// </summary>
    public static SFSyncPayload BuildForRocketVideoCallCompleted(CallLog callLog, CallVideoDetails videoDetails, User agent, Client client)
    {
        // Starts from the CallLog call-completed payload without passing crmCallResultSource, so
        // CallOutcome here is always the manual CallLog.CallOutcome. The assignments that follow
        // override medium, activity type, conference flag, sentiment, topics and URL.
        var payload = BuildForCallCompleted(callLog, agent, client);

        // Override CallMedium for Rocket.Video calls
        payload.CallMedium = CallMedium.RocketVideo.ToString();
        // Activity type is always ConferenceCall and IsConferenceCall is always true, whatever the
        // log records.
        payload.ActivityType = ActivityType.ConferenceCall.ToString();
        payload.IsConferenceCall = true;

        // Rocket.Video specific fields
        payload.Sentiment = videoDetails.Sentiment ?? string.Empty;
        // Sentiment is taken as-is from the video details, and topics are turned into one bullet
        // per line from the same details.
        payload.LeadingTopics = FormatTopicsDiscussed(videoDetails.TopicsDiscussed);
        // The URL uses the meetings path keyed by RemoteId instead of the call-logs path keyed by
        // Id, and is empty when RemoteId is empty.
        payload.CallDetailsUrl = BuildRocketVideoCallDetailsUrl(callLog, client);
        payload.ExistingTaskRemoteId = callLog.CRMObjectId ?? string.Empty;

        // Override agent information from the agent
        if (agent is not null)
        {
            // UserId is taken from the agent rather than the log; the remaining agent fields
            // repeat what the base builder already set from the same agent.
            payload.UserId = agent.Id ?? string.Empty;
            payload.TeamId = callLog.TeamId ?? string.Empty;
            payload.AgentEmail = agent.Email ?? string.Empty;
            payload.AgentDisplayName = agent.DisplayName ?? string.Empty;
            payload.AgentSalesforceId = agent.AuthInfo?.ProviderUserId ?? string.Empty;
        }

        return payload;
    }

    /// <summary>
    /// Check if call has recording (basic check)
    /// </summary>
    public static bool HasRecording(CallLog callLog)
    {
        // check the call status is completed
        var status = callLog.Status?.ToLower() ?? string.Empty;
        // Because && binds tighter than ||, this returns false when the status is neither
        // completed nor ended, or recording is not allowed, or the duration is zero or negative.
        // ToLower makes the status test case-insensitive, so "Completed" passes.
        if (status != "completed" && status != "ended" || !callLog.AllowedToRecord || callLog.CallDurationSeconds <= 0)
        {
            return false;
        }

        // Check if recording exists and has a URL
        if (callLog.Recording is not null && string.IsNullOrWhiteSpace(callLog.Recording.RecordingUrl))
        {
            // Only a present Recording with a blank URL fails here. A null Recording passes, so a
            // completed, permitted call with positive duration and no Recording yet still returns
            // true.
            return false;
        }

        return true;
    }

    #region Private Helper Methods

    private static string GetCalleeRemoteId(CallRecord callRecord)
    {
        // A null Callee falls back to the CRM link's object id. A non-null Callee that is neither
        // Contact nor Account, such as a User, gives empty without that fallback.
        return callRecord.Callee switch
        {
            null => callRecord.CrmLinkData?.CRMObjectId ?? string.Empty,
            Contact contact => contact.RemoteId ?? string.Empty,
            Account account => account.RemoteId ?? string.Empty,
            _ => string.Empty
        };
    }

    private static string GetCalleeName(CallRecord callRecord)
    {
        // Contact names are joined with a space and then trimmed, so FirstName "Ann" with a null
        // LastName gives "Ann", and two nulls give empty.
        return callRecord.Callee switch
        {
            Contact contact => $"{contact.FirstName} {contact.LastName}".Trim(),
            Account account => account.Name ?? string.Empty,
            User user => user.DisplayName ?? string.Empty,
            _ => string.Empty
        };
    }

    /// <summary>
    /// Build call details URL using ApplicationUrl from client
    /// </summary>
    private static string BuildCallDetailsUrl(CallRecord callRecord, Client? client)
    {
        if (client is null || string.IsNullOrEmpty(client.ApplicationUrl))
        {
            return string.Empty;
        }

        // TrimEnd removes every trailing slash, so an ApplicationUrl of "base//" with record Id 7
        // gives "base/call-logs/7".
        return client.ApplicationUrl.TrimEnd('/') + "/call-logs/" + callRecord.Id;
    }

    /// <summary>
    /// Build call details URL using ApplicationUrl from client (CallLog version)
    /// </summary>
    private static string BuildCallDetailsUrl(CallLog callLog, Client? client)
    {
        if (client is null || string.IsNullOrEmpty(client.ApplicationUrl))
        {
            return string.Empty;
        }

        // Same shape as the CallRecord version, but keyed by CallLog.Id.
        var appUrl = client.ApplicationUrl.TrimEnd('/');
        return $"{appUrl}/call-logs/{callLog.Id}";
    }

    /// <summary>
    /// Build Rocket.Video call details URL: {ApplicationUrl}/meetings/{RemoteId}
    /// </summary>
    private static string BuildRocketVideoCallDetailsUrl(CallLog callLog, Client? client)
    {
        // Empty unless the client has an ApplicationUrl and the log has a RemoteId, since the
        // meetings URL is keyed by RemoteId.
        if (client is null || string.IsNullOrEmpty(client.ApplicationUrl) || string.IsNullOrEmpty(callLog.RemoteId))
        {
            return string.Empty;
        }

        return client.ApplicationUrl.TrimEnd('/') + "/meetings/" + callLog.RemoteId;
    }

    /// <summary>
    /// Format topics discussed into bullet-pointed string
    /// </summary>
    private static string FormatTopicsDiscussed(List<string>? topics)
    {
        if (topics == null || topics.Count == 0)
        {
            return string.Empty;
        }

        var sb = new StringBuilder();
        // Blank topics are skipped and the rest trimmed, so [" A ", "", "B"] gives "• A\n• B".
        foreach (var topic in topics)
        {
            if (!string.IsNullOrWhiteSpace(topic))
            {
                sb.Append("• ").Append(topic.Trim()).Append('\n');
            }
        }

        // The final newline is removed so there is no blank last line; if every topic was blank,
        // the result is an empty string.
        return sb.ToString().TrimEnd('\n');
    }

    private static string GetCalleeRemoteIdFromParty(Party? party)
    {
        if (party?.ExternalLinks is null || party.ExternalLinks.Count == 0)
        {
            return string.Empty;
        }

        // Takes the first Contact or Account link in collection order. Links of other entity types
        // are ignored, so a party with only other links gives empty.
        var link = party.ExternalLinks.FirstOrDefault(e =>
            e.EntityType == ExternalEntityType.Contact ||
            e.EntityType == ExternalEntityType.Account);
        return link?.ExternalEntityId ?? string.Empty;
    }

    private static string GetNoteFromActivityMessages(ICollection<CallActivityMessage>? activityMessages)
    {
        if (activityMessages is null || activityMessages.Count == 0)
        {
            return string.Empty;
        }

        // Keeps only Note events with content, trims each, converts it to readable text and drops
        // blank results. For example, contents {"plainText":" Hi "} and "Call back" give "Hi\nCall
        // back".
        var noteMessages = activityMessages
            .Where(m => m.EventType == EventType.Note && !string.IsNullOrEmpty(m.Content))
            .Select(m => ExtractNotePlainText(m.Content!.Trim()))
            .Where(s => !string.IsNullOrWhiteSpace(s));

        // When no message survives the filters, the result is empty.
        return string.Join("\n", noteMessages);
    }

    /// <summary>
    /// Note checkpoint stores serialized Ops JSON. For CRM we send readable text only.
    /// Prefer plainText, then markdownText; if not valid JSON, use content as-is.
    /// </summary>
    private static string ExtractNotePlainText(string content)
    {
        try
        {
            // Text that is not JSON makes JObject.Parse throw a JsonException subtype, which the
            // catch below absorbs so the content is returned unchanged.
            var token = JObject.Parse(content);
            var plain = token["plainText"]?.ToString();
            if (!string.IsNullOrWhiteSpace(plain))
            {
                return plain.Trim();
            }

            var markdown = token["markdownText"]?.ToString();
            if (!string.IsNullOrWhiteSpace(markdown))
            {
                return markdown.Trim();
            }
        }
        catch (JsonException)
        {
            // Older checkpoints may already be plain text
        }

        // Reached both for non-JSON content and for JSON whose plainText and markdownText are
        // blank or absent; in the second case the raw JSON text itself is returned.
        return content;
    }

    private static string FormatCoachingTipsFromCallCoachingTips(ICollection<CallCoachingTip>? tips)
    {
        if (tips is null || tips.Count == 0)
        {
            return string.Empty;
        }

        // A tip with no Description becomes its Title alone, otherwise "Title: Description". For
        // example, Title "Pace" with Description "Slow down" gives "Pace: Slow down"; a tip with
        // neither is dropped, and tips are joined one per line.
        var formattedTips = tips
            .Select(t => string.IsNullOrEmpty(t.Description) ? t.Title ?? string.Empty : $"{t.Title}: {t.Description}")
            .Where(s => !string.IsNullOrEmpty(s));

        return string.Join("\n", formattedTips);
    }

    private static string GetLeadingTopicsFromAIInsight(CallAIInsight? insight)
    {
        if (insight is null)
        {
            return string.Empty;
        }

        // Combine PrimaryTopic with SecondaryTopics, format with bullets
        var topics = new List<string>();
        // The primary topic comes first, then the non-empty secondary topics in order; nothing is
        // trimmed or de-duplicated.
        if (!string.IsNullOrEmpty(insight.PrimaryTopic))
        {
            topics.Add(insight.PrimaryTopic);
        }
        if (insight.SecondaryTopics is not null && insight.SecondaryTopics.Count > 0)
        {
            topics.AddRange(insight.SecondaryTopics.Where(s => !string.IsNullOrEmpty(s)));
        }

        if (topics.Count == 0)
        {
            return string.Empty;
        }

        // Each topic becomes a bullet line and the final newline is removed, so Primary "Pricing"
        // with secondaries ["Renewal", ""] gives "• Pricing\n• Renewal". This differs from
        // ExtractLeadingTopics, which joins with a comma.
        var sb = new StringBuilder();
        foreach (var topic in topics)
        {
            sb.Append("• ").Append(topic).Append("\n");
        }
        return sb.ToString().TrimEnd('\n');
    }
    private static List<SFBookmarkPayload> BuildBookmarksFromBookmarkEvents(ICollection<BookmarkEvent>? bookmarkEvents)
    {
        // Null or empty input gives an empty list, never null.
        if (bookmarkEvents is null || bookmarkEvents.Count == 0)
        {
            return [];
        }

        var payloads = new List<SFBookmarkPayload>();
        foreach (var be in bookmarkEvents)
        {
            // Only the first action of each event is used. Its ExternalRecordId fills both
            // RemoteId and ActionRefId, and its status and action type fill Status and ActionType.
            var firstAction = be.Actions?.FirstOrDefault();
            var rule = be.BookmarkRule;

            // Content: rule's CallAssist action Content, else rule description, else matched text
            var content = string.Empty;
            // For CallAssist rules, the content is the first CallAssist action with non-empty
            // Content. Otherwise, or when no such action exists, it falls back to the rule
            // description and then the matched text.
            if (rule?.BookmarkType == CYVITIX.Service.Datastore.Postgres.Enums.BookmarkType.CallAssist && rule.Actions is not null)
            {
                content = rule.Actions
                    .FirstOrDefault(a => a.ContentType == CYVITIX.Service.Datastore.Postgres.Enums.ContentType.CallAssist && !string.IsNullOrEmpty(a.Content))
                    ?.Content ?? string.Empty;
            }
            if (string.IsNullOrEmpty(content))
            {
                // Only a null Description falls through to MatchedText; an empty but non-null one
                // is used as is.
                content = rule?.Description ?? be.MatchedText;
            }

            var transcriptionJson = GetBookmarkEventTranscriptionJson(be);

            payloads.Add(new SFBookmarkPayload
            {
                Id = be.Id.ToString(),
                RemoteId = firstAction?.ExternalRecordId ?? string.Empty,
                Type = rule?.Name ?? string.Empty,
                TranscriptionJson = transcriptionJson,
                ActionRefId = firstAction?.ExternalRecordId ?? string.Empty,
                BookmarkDefinitionId = rule?.Id.ToString() ?? string.Empty,
                BookmarkType = rule?.BookmarkType.ToString() ?? string.Empty,
                Content = content,
                Status = firstAction?.Status.ToString() ?? string.Empty,
                Name = rule?.Name ?? string.Empty,
                ActionType = firstAction?.ActionType.ToString() ?? string.Empty
            });
        }
        return payloads;
    }

    private static string GetBookmarkEventTranscriptionJson(BookmarkEvent be)
    {
        // No matched text means no segment at all, so the field is an empty string rather than an
        // empty JSON array.
        if (string.IsNullOrEmpty(be.MatchedText))
        {
            return string.Empty;
        }

        try
        {
            // Builds one segment with start and end both at OffsetSeconds, using the same property
            // names as GetTranscriptionSegmentsJson so both bookmark sources share a JSON shape.
            // For example, MatchedText "price" at offset 42 gives a one-element array whose
            // startTime and endTime are both 42.
            var segment = new
            {
                content = be.MatchedText,
                startTime = be.OffsetSeconds,
                endTime = be.OffsetSeconds,
                speakerType = be.Channel
            };
            return JsonConvert.SerializeObject(new[] { segment });
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Extract conversation summary from JSON format
    /// </summary>
    private static string ExtractSummaryText(string? openAiCallSummary)
    {
        if (string.IsNullOrEmpty(openAiCallSummary))
        {
            return string.Empty;
        }

        try
        {
            // Valid JSON without a ConversationSummary key gives empty. Text that fails to parse
            // is returned whole, so a plain-text summary passes through.
            var json = JObject.Parse(openAiCallSummary);
            return json["ConversationSummary"]?.ToString() ?? string.Empty;
        }
        catch
        {
            // If not valid JSON, return as is
            return openAiCallSummary;
        }
    }

    /// <summary>
    /// Extract sentiment from JSON format
    /// </summary>
    private static string ExtractSentiment(string? openAiCallSummary)
    {
        if (string.IsNullOrEmpty(openAiCallSummary))
        {
            return string.Empty;
        }

        try
        {
            // Unlike ExtractSummaryText, a summary that is not JSON yields an empty sentiment.
            var json = JObject.Parse(openAiCallSummary);
            return json["Sentiment"]?.ToString() ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Extract leading topics from JSON format
    /// </summary>
    private static string ExtractLeadingTopics(string? openAiCallSummary)
    {
        if (string.IsNullOrEmpty(openAiCallSummary))
        {
            return string.Empty;
        }

        try
        {
            var json = JObject.Parse(openAiCallSummary);
            // ToObject throws when LeadingTopics cannot become a list of strings, and the catch
            // turns that into empty. A list such as ["A","B"] gives "A, B".
            var topics = json["LeadingTopics"]?.ToObject<List<string>>();
            return topics is not null ? string.Join(", ", topics) : string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Format coaching tips as readable text
    /// </summary>
    private static string FormatCoachingTips(ICollection<AgentTips>? coachingTips)
    {
        if (coachingTips is null || coachingTips.Count == 0)
        {
            return string.Empty;
        }

        // Null or empty TipsNote values are dropped and the rest joined one per line.
        var tips = coachingTips
            .Select(t => t.TipsNote ?? string.Empty)
            .Where(t => !string.IsNullOrEmpty(t));

        return string.Join("\n", tips);
    }

    /// <summary>
    /// Build bookmarks list from CallRecord bookmarks.
    /// Rejected bookmarks are skipped.
    /// </summary>
    private static List<SFBookmarkPayload> BuildBookmarks(ICollection<Bookmark>? bookmarks, ICollection<ActionItem>? actionItems)
    {
        if (bookmarks is null || bookmarks.Count == 0)
        {
            return [];
        }

        var payloads = new List<SFBookmarkPayload>();

        foreach (var bookmark in bookmarks)
        {
            // Rejected bookmarks never reach the payload; every other status is sent.
            if (bookmark.Status == BookmarkStatus.Rejected)
            {
                continue;
            }
            // The action item is the first whose ActionTriggerId equals this bookmark's Id; with
            // none, ActionRefId and ActionType are empty.
            var actionItem = actionItems?.FirstOrDefault(ai => ai.ActionTriggerId == bookmark.Id);
            // Type and Name both come from the template name, and Content comes from the template
            // rather than from the bookmark.
            payloads.Add(new SFBookmarkPayload
            {
                Id = bookmark.Id,                                   // key id
                RemoteId = bookmark.RemoteId ?? string.Empty,       // Salesforce bookmark ID
                Type = bookmark.BookmarkTemplate?.Name ?? string.Empty,
                TranscriptionJson = GetTranscriptionSegmentsJson(bookmark.TranscriptionSegments),
                ActionRefId = actionItem?.RemoteId ?? string.Empty,
                BookmarkDefinitionId = bookmark.BookmarkTemplate?.Id ?? string.Empty,
                BookmarkType = bookmark.BookmarkTemplate?.BookmarkType.ToString() ?? string.Empty,
                Content = bookmark.BookmarkTemplate?.Content ?? string.Empty,
                Status = bookmark.Status.ToString(),
                Name = bookmark.BookmarkTemplate?.Name ?? string.Empty,
                ActionType = actionItem?.ActionType ?? string.Empty,
            });
        }

        return payloads;
    }

    /// <summary>
    /// Serialize transcription segments to JSON string.
    /// </summary>
    private static string GetTranscriptionSegmentsJson(ICollection<CYVITIX.Service.Datastore.Postgres.Models.Call.TranscriptionSegment>? segments)
    {
        if (segments is null || segments.Count == 0)
        {
            return string.Empty;
        }

        try
        {
            // Select is lazy, so the projection runs inside SerializeObject within the try, and
            // any failure there also yields empty. TotalSeconds keeps fractions, so a StartTime of
            // 1 minute 5.5 seconds becomes 65.5.
            var list = segments.Select(s => new
            {
                content = s.Content,
                startTime = s.StartTime.TotalSeconds,
                endTime = s.EndTime.TotalSeconds,
                speakerType = s.SpeakerType.ToString()
            });
            return JsonConvert.SerializeObject(list);
        }
        catch
        {
            return string.Empty;
        }
    }
    #endregion

    #region Shared Helper Methods

    /// <summary>
    /// Determines if a call status indicates a non-connected call (no-answer, busy, cancelled, failed, etc.)
    /// These calls typically don't have recordings
    /// </summary>
    public static bool IsNonConnectedCall(string? callStatus)
    {
        if (string.IsNullOrEmpty(callStatus))
        {
            return false;
        }

        // Exact match after lowercasing with no trimming, so "No-Answer" matches but " busy" does
        // not; null or empty counts as connected.
        var status = callStatus.ToLower();
        var nonConnectedStatuses = new[] { "no-answer", "noanswer", "busy", "canceled", "cancelled", "failed", "rejected", "no_answer", "not-answered" };
        return nonConnectedStatuses.Contains(status);
    }

    /// <summary>
    /// Check if call has recording (basic check)
    /// </summary>
    public static bool HasRecording(CallRecord callRecord)
    {
        // check the call status is completed
        var status = callRecord.Status?.ToLower() ?? string.Empty;
        // Unlike the CallLog overload, this checks only status and duration, not recording
        // permission or URL; for example, status "Ended" with duration 30 gives true.
        if (status != "completed" && status != "ended") return false;


        // Check if there's a call duration
        if (callRecord.CallDuration <= 0) return false;

        return true;
    }
    #endregion
}
