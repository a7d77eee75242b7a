using CYVITIX.Service.Datastore.Postgres.Builders;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Actions;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Models.MetaData;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace Datastore.Tests;

/// <summary>
/// Checks SFSyncPayloadBuilder, whose static methods turn a CallRecord or CallLog, together with
/// the agent User and the Client, into payloads. No host or database is used. The expected values
/// show which source field wins when several could supply a payload field.
/// </summary>
public class SfSyncPayloadTests
{
    /// <summary>
    /// The agent's ProviderUserId becomes AgentSalesforceId, and its Id becomes the video payload's
    /// UserId.
    /// </summary>
    private static readonly User Agent = new() { Id = "agent1", Email = "a@x.test", DisplayName = "Agent One", AuthInfo = new AuthInfo { ProviderUserId = "005A" } };
    /// <summary>
    /// Even with a trailing slash on ApplicationUrl, the detail URLs contain a single slash before
    /// "call-logs" or "meetings".
    /// </summary>
    private static readonly Client Client = new() { ApplicationUrl = "https://app.test/" };

    [Fact]
    public void CallRecord_FullAndCompletedPayloads()
    {
        var callRecord = new CallRecord
        {
            RemoteId = "CA1", CallDirection = "OutgoingCall", Status = "completed", CallDuration = 42,
            CalleeId = "c1", CalleeType = CalleeType.Contact, Callee = new Contact { RemoteId = "003C", FirstName = "Ann", LastName = "Lee" },
            CustomerPhone = "+200", CalledVia = "+100", CallWasDiverted = true,
            RecordingDetails = new Recording { RecordingUrl = "https://rec.test/1.wav" },
            OpenAICallSummary = "{\"ConversationSummary\":\"Talked\",\"Sentiment\":\"Positive\",\"LeadingTopics\":[\"price\",\"delivery\"]}",
            CrmLinkData = new CRMLinkData { CallTaskRemoteId = "00T1" },
            Bookmarks =
            [
                new Bookmark { Id = "b1", RemoteId = "a0B1", Status = BookmarkStatus.Approved, BookmarkTemplate = new BookmarkTemplate { Id = "tpl1", Name = "Pricing" } },
                new Bookmark { Id = "b2", Status = BookmarkStatus.Rejected },
            ],
            ActionItems = [new ActionItem { ActionTriggerId = "b1", RemoteId = "00T9", ActionType = "Task" }],
        };

        var full = SFSyncPayloadBuilder.BuildFromCallRecord(callRecord, Agent, Client);
        // CalleeName joins FirstName and LastName with a space, and AgentPhone comes from
        // CalledVia.
        Assert.Equal(("CA1", "Contact", "003C", "Ann Lee", "+100", "005A"), (full.CallRemoteId, full.CalleeType, full.CalleeRemoteId, full.CalleeName, full.AgentPhone, full.AgentSalesforceId));
        Assert.Equal($"https://app.test/call-logs/{callRecord.Id}", full.CallDetailsUrl);
        // Summary, sentiment and topics are read from the JSON in OpenAICallSummary, with the
        // topics joined by ", ".
        Assert.Equal(("https://rec.test/1.wav", "Talked", "Positive", "price, delivery", "00T1"), (full.RecordingUrl, full.ConversationSummary, full.Sentiment, full.LeadingTopics, full.ExistingTaskRemoteId));
        // The rejected bookmark b2 is dropped. b1 takes ActionRefId and ActionType from the action
        // item whose ActionTriggerId equals its Id, and takes Type from its template name.
        var bookmark = Assert.Single(full.Bookmarks);
        Assert.Equal(("b1", "a0B1", "Pricing", "00T9", "Task", "Approved"), (bookmark.Id, bookmark.RemoteId, bookmark.Type, bookmark.ActionRefId, bookmark.ActionType, bookmark.Status));
        Assert.False(full.IsAgentToAgent);

        // IsAgentToAgent follows CalleeType: false for Contact and true once it is User.
        callRecord.CalleeType = CalleeType.User;
        var completed = SFSyncPayloadBuilder.BuildForCallCompleted(callRecord, Agent, Client);
        // CallWasDiverted gives TransferType "Divert", and the completed payload leaves Bookmarks
        // null, whereas the full payload gives a list.
        Assert.Equal("Divert", completed.TransferType);
        Assert.True(completed.IsAgentToAgent);
        Assert.Null(completed.Bookmarks);
        Assert.Equal("https://rec.test/1.wav", SFSyncPayloadBuilder.BuildForRecordingCompleted(callRecord).RecordingUrl);
        Assert.True(SFSyncPayloadBuilder.HasRecording(callRecord));
    }

    [Fact]
    public void CallLog_FullWrapUpAndVideoPayloads()
    {
        var callLog = new CallLog
        {
            TenantCode = "t1", RemoteId = "CA2", CallDirection = CallType.IncomingCall, Status = "completed", CallDurationSeconds = 30,
            CallOutcome = "Left message", AgentPhone = "+100", CustomerPhone = "+200", UserId = "u9", TransferType = TransferType.Forward,
            CRMObjectId = "00T2",
            Party = new Party { DisplayName = "Acme", ExternalLinks = [new ExternalLink { EntityType = ExternalEntityType.Unknown, ExternalEntityId = "x" }, new ExternalLink { EntityType = ExternalEntityType.Account, ExternalEntityId = "001A" }] },
            ActivityMessages =
            [
                new CallActivityMessage { EventType = EventType.Note, Content = "{\"plainText\":\" First note \"}" },
                new CallActivityMessage { EventType = EventType.Note, Content = "plain second" },
                new CallActivityMessage { EventType = EventType.CallStarted, Content = "ignored" },
            ],
            AIInsight = new CallAIInsight { CallOutcome = "Interested", SummaryShort = "short", PrimaryTopic = "price", SecondaryTopics = ["", "terms"] },
            CoachingTips = [new CallCoachingTip { Title = "Pace", Description = "Slow down" }],
        };

        var full = SFSyncPayloadBuilder.BuildFromCallLog(callLog, Agent, Client, crmCallResultSource: "AI");
        // With source "AI", CallOutcome comes from AIInsight ("Interested"), not from the log's
        // "Left message". CalleeRemoteId comes from the Account link, skipping the Unknown link.
        Assert.Equal(("IncomingCall", "Interested", "001A", "Acme", "short"), (full.CallDirection, full.CallOutcome, full.CalleeRemoteId, full.CalleeName, full.ConversationSummary));
        // Only Note events are used: a JSON note gives its trimmed plainText and plain text is
        // kept as written, with notes joined by newlines. Topics are the primary topic plus the
        // non-empty secondary ones, each bulleted.
        Assert.Equal(("First note\nplain second", "• price\n• terms", "Pace: Slow down", "00T2"), (full.Note, full.LeadingTopics, full.CoachingTips, full.ExistingTaskRemoteId));
        // With no bookmarks the full payload holds an empty list, not null.
        Assert.Empty(full.Bookmarks);

        var wrapUp = SFSyncPayloadBuilder.BuildForCallWrapUp(callLog, "  typed note ");
        // The typed note is trimmed, and the outcome is the log's own CallOutcome, not the AI one.
        Assert.Equal(("typed note", "Left message", 30), (wrapUp.Note, wrapUp.CallOutcome, wrapUp.CallDurationInSeconds));

        var video = SFSyncPayloadBuilder.BuildForRocketVideoCallCompleted(callLog, new CallVideoDetails { Sentiment = "Neutral", TopicsDiscussed = ["a", " ", " b"] }, Agent, Client);
        Assert.Equal(("RocketVideo", "ConferenceCall", true, "Forward"), (video.CallMedium, video.ActivityType, video.IsConferenceCall, video.TransferType));
        // Blank topics are dropped and " b" is trimmed. The meetings URL uses RemoteId, and UserId
        // is the agent's Id, not the log's "u9".
        Assert.Equal(("Neutral", "• a\n• b", "https://app.test/meetings/CA2", "agent1", "Left message"), (video.Sentiment, video.LeadingTopics, video.CallDetailsUrl, video.UserId, video.CallOutcome));
    }

    [Fact]
    public void CallResultRules_AiSourceAndNonConnectedCalls()
    {
        // This no-answer call lasted 0 seconds.
        var callLog = new CallLog { Status = "no-answer", CallOutcome = "Manual", CallDurationSeconds = 0 };

        // Source " ai " gives an empty result for this no-answer log, while "Manual" returns the
        // log's own outcome.
        Assert.Equal(string.Empty, SFSyncPayloadBuilder.ResolveCrmCallResult(callLog, " ai "));
        Assert.Equal("Manual", SFSyncPayloadBuilder.ResolveCrmCallResult(callLog, "Manual"));
        Assert.Equal("Manual", SFSyncPayloadBuilder.BuildForCallWrapUp(callLog).CallOutcome);
        // Status matching ignores case, but " busy" with a leading space is not matched, and null
        // is not a non-connected call.
        Assert.True(SFSyncPayloadBuilder.IsNonConnectedCall("No-Answer"));
        Assert.False(SFSyncPayloadBuilder.IsNonConnectedCall(" busy"));
        Assert.False(SFSyncPayloadBuilder.IsNonConnectedCall(null));
        Assert.False(SFSyncPayloadBuilder.HasRecording(callLog));
        // HasRecording is expected to be false when recording is not allowed, or when a Recording
        // object is already attached. A connected call of 5 seconds with default fields gives
        // true.
        Assert.False(SFSyncPayloadBuilder.HasRecording(new CallLog { Status = "Completed", CallDurationSeconds = 5, AllowedToRecord = false }));
        Assert.False(SFSyncPayloadBuilder.HasRecording(new CallLog { Status = "ended", CallDurationSeconds = 5, Recording = new CallRecording() }));
        Assert.True(SFSyncPayloadBuilder.HasRecording(new CallLog { Status = "ended", CallDurationSeconds = 5 }));
    }
}
