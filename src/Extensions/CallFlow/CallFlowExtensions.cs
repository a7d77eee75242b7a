using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

using CallFlow = CYVITIX.Service.Base.Models.CallFlow.CallFlow;

/// <summary>
/// Extension methods for managing call flows and tracking child calls.
/// </summary>
public static class CallFlowExtensions
{
    /// <summary>
    /// Creates a new CallFlow from a CallLog domain model.
    /// </summary>
    /// <param name="callLog">The CallLog to create flow from.</param>
    /// <param name="capabilities">Optional capabilities resolved from license.</param>
    /// <param name="agentName">Optional agent name.</param>
    public static CallFlow CreateCallFlow(
        this CallLog callLog,
        CallCapabilities capabilities = null,
        string agentName = null)
    {
        // For outbound calls the agent dials the customer, so the agent phone is the from number;
        // inbound reverses this.
        var fromNumber = callLog.CallDirection == Enums.CallType.OutgoingCall ? callLog.AgentPhone : callLog.CustomerPhone;
        var toNumber = callLog.CallDirection == Enums.CallType.OutgoingCall ? callLog.CustomerPhone : callLog.AgentPhone;
        // Agent name falls back from the explicit argument to the username, then the first name;
        // it stays null when the log has no user.
        var resolvedAgentName = agentName ?? callLog.User?.Username ?? callLog.User?.FirstName;

        return new CallFlow
        {
            ParentCallSid = callLog.RemoteId,
            CallRecordId = callLog.Id.ToString(),
            TenantCode = callLog.TenantCode,
            RouteCode = string.Empty,
            CreatedOn = DateTime.UtcNow.ToString("o"),
            CallDirection = callLog.CallDirection.ToString(),
            FromNumber = fromNumber,
            ToNumber = toNumber,
            LastCallSequnceNo = 1,
            UserId = callLog.UserId,
            TeamId = callLog.TeamId,
            AgentName = resolvedAgentName,
            CallMedium = callLog.CallMedium.ToString(),
            Capabilities = capabilities
        };
    }

    /// <summary>
    /// Creates a new CallFlow with basic information.
    /// </summary>
    public static CallFlow CreateCallFlow(
        string tenantCode,
        string callRecordId,
        string remoteId = null,
        string userId = null,
        string teamId = null,
        string fromNumber = null,
        string toNumber = null,
        string callDirection = null,
        string callMedium = null,
        string agentName = null,
        CallCapabilities capabilities = null)
    {
        return new CallFlow
        {
            ParentCallSid = remoteId,
            CallRecordId = callRecordId,
            TenantCode = tenantCode,
            RouteCode = string.Empty,
            CreatedOn = DateTime.UtcNow.ToString("o"),
            CallDirection = callDirection,
            FromNumber = fromNumber,
            ToNumber = toNumber,
            LastCallSequnceNo = 1,
            UserId = userId,
            TeamId = teamId,
            AgentName = agentName,
            CallMedium = callMedium,
            Capabilities = capabilities
        };
    }

    /// <summary>
    /// Creates a new CallFlowBuilder for fluent construction.
    /// </summary>
    public static CallFlowBuilder Create()
    {
        return new CallFlowBuilder();
    }

    /// <summary>
    /// Adds a child call (user leg) to the call flow.
    /// </summary>
    /// <param name="callFlow">The parent call flow.</param>
    /// <param name="userId">The user ID for this child call.</param>
    /// <param name="childCallSid">The call SID for this child.</param>
    public static CallFlow AddChildCall(this CallFlow callFlow, string userId, string childCallSid)
    {
        // The child takes the current counter, then the counter advances, so numbers run 1, 2, 3
        // in insertion order when the flow starts at 1.
        var childCall = new ChildCall
        {
            UserId = userId,
            ChildCallSid = childCallSid,
            CallSequenceNo = callFlow.LastCallSequnceNo
        };

        callFlow.ChildCalls.Add(childCall);
        callFlow.LastCallSequnceNo++;

        return callFlow;
    }

    /// <summary>
    /// Adds a progress event to a child call.
    /// </summary>
    /// <param name="callFlow">The call flow.</param>
    /// <param name="progressEvent">The progress event to add.</param>
    /// <param name="childCallSid">The child call SID to add the event to.</param>
    /// <param name="userId">The user ID of the child call.</param>
    public static CallFlow AddProgressEvent(this CallFlow callFlow, FlowProgressEvent progressEvent, string childCallSid, string userId)
    {
        if (progressEvent == null)
            return callFlow;

        // Try to find existing child call
        var childCall = callFlow.ChildCalls?.FirstOrDefault(cc => cc.UserId == userId && cc.ChildCallSid == childCallSid);

        // If not found, create new child call
        if (childCall == null)
        {
            // Create the leg on first sight so events arriving before any explicit AddChildCall
            // are not dropped.
            callFlow.AddChildCall(userId, childCallSid);
            childCall = callFlow.ChildCalls?.FirstOrDefault(cc => cc.UserId == userId && cc.ChildCallSid == childCallSid);
        }

        if (childCall != null)
        {
            // Status is computed before the event is appended, because GetLatestCallStatus appends
            // the new event itself; adding it first would count it twice.
            callFlow.ParentCallStatus = callFlow.GetLatestCallStatus(progressEvent);
            childCall.ProgressEvents.Add(progressEvent);
            childCall.LastSipResponse = progressEvent.SipResponseCode;

            // Calculate duration if this is a completed event
            if (progressEvent.ProgressStatus == "completed")
            {
                childCall.CallDuration = GetChildCallDuration(childCall);
            }
        }

        return callFlow;
    }

    /// <summary>
    /// Sets or updates the call capabilities.
    /// </summary>
    public static CallFlow WithCapabilities(this CallFlow callFlow, CallCapabilities capabilities)
    {
        callFlow.Capabilities = capabilities;
        return callFlow;
    }

    /// <summary>
    /// Gets the full cache key for a CallFlow.
    /// </summary>
    public static string GetCallFlowCacheKey(string tenantCode, string callId)
    {
        // Tenant-scoped key, e.g. tenant "t1" and call "42" give "t1.CallFlow:42"; the remote-id
        // key below carries no tenant.
        return tenantCode + ".CallFlow:" + callId;
    }

    /// <summary>
    /// Gets the cache key for a remote ID.
    /// </summary>
    public static string GetRemoteIdCacheKey(string remoteId)
    {
        return $"CallFlow:{remoteId}";
    }

    /// <summary>
    /// Calculates the total call duration based on parent and child call events.
    /// </summary>
    public static int GetCallDuration(this CallFlow callFlow)
    {
        // Zero means no measurable duration: no flow, no children, or no child has completed yet.
        if (callFlow == null || callFlow.ChildCalls.Count < 1) return 0;
        var childCall = callFlow.ChildCalls.FirstOrDefault(cc => cc.ProgressEvents.Any(pe => pe.ProgressStatus == "completed"));
        if (childCall == null) return 0;

        // Events are gathered across every leg for that user, not just the completed leg, so an
        // "in-progress" on an earlier leg of the same user counts as the start.
        var progressEvents = GetProgressEventsByUserId(callFlow, childCall.UserId)
            .OrderBy(pe => pe.Timestamp).ToList();

        // Duration runs from the earliest "in-progress" to the latest "completed"; e.g. 10:00:05
        // to 10:02:35 gives 150 seconds, truncated to whole seconds.
        var inProgressEvent = progressEvents.FirstOrDefault(pe => pe.ProgressStatus == "in-progress");
        var completedEvent = progressEvents.LastOrDefault(pe => pe.ProgressStatus == "completed");

        if (inProgressEvent != default(FlowProgressEvent) &&
            completedEvent != default(FlowProgressEvent))
        {
            return (int)(Convert.ToDateTime(completedEvent.Timestamp) -
                        Convert.ToDateTime(inProgressEvent.Timestamp)).TotalSeconds;
        }

        // Used when the user never reached "in-progress", so an unanswered leg reports its stored
        // duration, normally 0.
        return childCall.CallDuration; // Fallback to stored duration
    }

    /// <summary>
    /// Calculates the duration of a child call based on its progress events.
    /// </summary>
    public static int GetChildCallDuration(ChildCall childCall)
    {
        if (childCall == null) return 0;

        // Unlike GetCallDuration this looks only at this leg's own events and returns 0 rather
        // than a stored value when either endpoint is missing.
        var orderedProgressEvents = childCall.ProgressEvents.OrderBy(pe => pe.Timestamp).ToList();
        var inProgressEvent = orderedProgressEvents.FirstOrDefault(pe => pe.ProgressStatus == "in-progress");
        var completedEvent = orderedProgressEvents.LastOrDefault(pe => pe.ProgressStatus == "completed");

        if (inProgressEvent != default(FlowProgressEvent) &&
            completedEvent != default(FlowProgressEvent))
        {
            return (int)(Convert.ToDateTime(completedEvent.Timestamp) -
                        Convert.ToDateTime(inProgressEvent.Timestamp)).TotalSeconds;
        }

        return 0;
    }

    /// <summary>
    /// Gets the most recent call status from progress events.
    /// </summary>
    public static string GetLatestCallStatus(this CallFlow callFlow, FlowProgressEvent callProgressEvent)
    {
        // The reference leg is the first child that was answered or completed, not necessarily the
        // leg the new event belongs to.
        var userChildCall = callFlow.ChildCalls.FirstOrDefault(cc =>
            cc.ProgressEvents.Any(pe => pe.ProgressStatus == "completed" || pe.ProgressStatus == "in-progress"));

        if (userChildCall == null)
        {
            // A "completed" event before any leg was answered or completed is reported as
            // "no-answer"; any other status passes through unchanged.
            return callProgressEvent.ProgressStatus == "completed" ? "no-answer" : callProgressEvent.ProgressStatus;
        }

        var allProgressEvents = userChildCall.ProgressEvents.Append(callProgressEvent);
        // The newest event by timestamp wins, so a late-arriving older event cannot overwrite a
        // newer status.
        var latestEvent = allProgressEvents.OrderByDescending(pe => pe.Timestamp).FirstOrDefault();

        return latestEvent?.ProgressStatus;
    }

    /// <summary>
    /// Checks if a call has already been answered by a child call.
    /// </summary>
    public static bool IsAlreadyAnsweredCall(this CallFlow callFlow)
    {
        // A call counts as answered once any leg has an "in-progress" event, regardless of which
        // user it belongs to.
        if (callFlow?.ChildCalls.Count > 0)
        {
            var userChildCall = callFlow.ChildCalls.FirstOrDefault(cc =>
                cc.ProgressEvents.Any(pe => pe.ProgressStatus == "in-progress"));
            if (userChildCall != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks if a user's child call has received a 480 SIP response code.
    /// </summary>
    public static bool CheckUserHas480SipResponseCode(this CallFlow callFlow, string userId)
    {
        // Only the last SIP response of each leg is checked, so a 480 followed by another response
        // on the same leg no longer counts.
        return callFlow.ChildCalls.Where(cc => cc.UserId == userId && cc.LastSipResponse == "480").Any();
    }

    /// <summary>
    /// Gets progress events from child calls that match the specified user ID.
    /// </summary>
    private static List<FlowProgressEvent> GetProgressEventsByUserId(CallFlow callFlow, string userId)
    {
        // A null user id returns nothing rather than matching legs whose user id is null.
        if (callFlow == null || callFlow.ChildCalls.Count == 0 || userId == null)
            return [];

        var allProgressEvents = new List<FlowProgressEvent>();

        var matchingChildCalls = callFlow.ChildCalls.Where(cc => cc.UserId == userId).ToList();

        foreach (var childCall in matchingChildCalls)
        {
            allProgressEvents.AddRange(childCall.ProgressEvents);
        }

        return allProgressEvents;
    }
}
