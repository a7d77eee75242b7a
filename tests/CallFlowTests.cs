/*
 * Checks the in-memory call-flow model and its extension helpers without a database or cache.
 * Flows are built three ways: from a call log, from plain values, and through the fluent builder.
 * Progress events are then fed per child leg, and the tests read back parent status, duration,
 * answered state, SIP 480 detection and the cache key formats. Each test builds its own flow, so
 * the tests share no state.
 */
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

namespace Datastore.Tests;

public class CallFlowTests
{
    /// <summary>
    /// The SIP response code is optional and stays null unless given.
    /// </summary>
    private static FlowProgressEvent Event(string status, string time, string sip = null) =>
        new() { ProgressStatus = status, Timestamp = "2024-01-01T" + time + "Z", SipResponseCode = sip };

    [Fact]
    public void CallFlow_FromCallLog_TracksChildCallsStatusDurationAndKeys()
    {
        var callLog = new CallLog
        {
            TenantCode = "t1", RemoteId = "CA1", CallDirection = CallType.OutgoingCall,
            AgentPhone = "+100", CustomerPhone = "+200", UserId = "u1", TeamId = "team1",
            User = new User { Username = "agent1" }
        };
        // For an outgoing call, FromNumber is the agent phone and ToNumber the customer phone.
        // AgentName comes from User.Username, and CallDirection is the enum member's name.
        var flow = callLog.CreateCallFlow();
        Assert.Equal(("+100", "+200"), (flow.FromNumber, flow.ToNumber));
        Assert.Equal(("CA1", callLog.Id.ToString(), "agent1", "OutgoingCall"), (flow.ParentCallSid, flow.CallRecordId, flow.AgentName, flow.CallDirection));

        // Registers leg c1 for user u1 before any event arrives, so the events below attach to
        // that leg.
        flow.AddChildCall("u1", "c1");
        flow.AddProgressEvent(Event("ringing", "10:00:00"), "c1", "u1");
        // A ringing event alone does not make the call answered.
        Assert.False(flow.IsAlreadyAnsweredCall());
        flow.AddProgressEvent(Event("in-progress", "10:00:05"), "c1", "u1");
        flow.AddProgressEvent(Event("completed", "10:02:35"), "c1", "u1");
        Assert.Equal("completed", flow.ParentCallStatus);
        // The span from 10:00:05 to 10:02:35 is 150 seconds, so the duration runs from the
        // in-progress event rather than from ringing at 10:00:00, which would give 155.
        Assert.Equal(150, flow.ChildCalls[0].CallDuration);
        Assert.Equal(150, flow.GetCallDuration());
        Assert.True(flow.IsAlreadyAnsweredCall());

        // A leg seen first through its event is added with the next sequence number; its older
        // event does not overwrite the newer status.
        flow.AddProgressEvent(Event("no-answer", "10:01:00", "480"), "c2", "u2");
        Assert.Equal(2, flow.ChildCalls[1].CallSequenceNo);
        Assert.Equal("completed", flow.ParentCallStatus);
        // The 480 check is per user: only u2's event carried that code.
        Assert.True(flow.CheckUserHas480SipResponseCode("u2"));
        Assert.False(flow.CheckUserHas480SipResponseCode("u1"));

        // The call-flow key is prefixed with the tenant code, while the remote-id key is not.
        Assert.Equal("t1.CallFlow:42", CallFlowExtensions.GetCallFlowCacheKey("t1", "42"));
        Assert.Equal("CallFlow:CA1", CallFlowExtensions.GetRemoteIdCacheKey("CA1"));
    }

    [Fact]
    public void CallFlow_Inbound_FromPlainValuesAndBuilder()
    {
        // For an incoming call the numbers swap: the customer is From and the agent is To.
        var inbound = new CallLog { CallDirection = CallType.IncomingCall, AgentPhone = "+100", CustomerPhone = "+200" }.CreateCallFlow();
        Assert.Equal(("+200", "+100"), (inbound.FromNumber, inbound.ToNumber));

        var capabilities = new CallCapabilities { RttEnabled = true };
        var plain = CallFlowExtensions.CreateCallFlow("t1", "r1", remoteId: "CA2", userId: "u1", capabilities: capabilities);
        // LastCallSequnceNo starts at 1 even though no child call has been added.
        Assert.Equal(("t1", "r1", "CA2", 1), (plain.TenantCode, plain.CallRecordId, plain.ParentCallSid, plain.LastCallSequnceNo));
        // The flow keeps the same capabilities instance it was given rather than a copy.
        Assert.Same(capabilities, plain.Capabilities);

        var built = CallFlowExtensions.Create().WithTenant("t1").WithCallRecordId("r2").WithPhoneNumbers("+1", "+2")
            .WithAgent("u1", "team1", "Ann").WithCapabilities(capabilities).Build();
        Assert.Equal(1, built.LastCallSequnceNo);
        // Build stamps CreatedOn even though the chain never sets it.
        Assert.NotNull(built.CreatedOn);
        Assert.Equal(("t1", "r2", "+1", "+2", "u1", "team1", "Ann"),
            (built.TenantCode, built.CallRecordId, built.FromNumber, built.ToNumber, built.UserId, built.TeamId, built.AgentName));
        Assert.Same(capabilities, built.Capabilities);
    }

    [Fact]
    public void CallFlow_CompletedBeforeAnswer_IsNoAnswerWithoutDuration()
    {
        var flow = CallFlowExtensions.CreateCallFlow("t1", "r1");
        flow.AddProgressEvent(Event("ringing", "10:00:00"), "c1", "u1");
        flow.AddProgressEvent(Event("completed", "10:00:20"), "c1", "u1");

        // A call that completes without an in-progress event becomes no-answer, keeps a duration
        // of 0 and is not answered.
        Assert.Equal("no-answer", flow.ParentCallStatus);
        Assert.Equal(0, flow.GetCallDuration());
        Assert.False(flow.IsAlreadyAnsweredCall());
    }
}
