using CYVITIX.Service.Base.Models.CallFlow;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

using CallFlow = CYVITIX.Service.Base.Models.CallFlow.CallFlow;

/// <summary>
/// Builder class for creating CallFlow instances with fluent interface.
/// </summary>
public class CallFlowBuilder
{
    /// <summary>
    /// One instance per builder: Build returns this same object, so reusing the builder after Build
    /// mutates the flow already handed out.
    /// </summary>
    private readonly CallFlow _callFlow = new();

    /// <summary>
    /// Sets the parent call SID (remote call ID).
    /// </summary>
    public CallFlowBuilder WithRemoteId(string remoteId)
    {
        _callFlow.ParentCallSid = remoteId;
        return this;
    }

    /// <summary>
    /// Sets the call record ID.
    /// </summary>
    public CallFlowBuilder WithCallRecordId(string callRecordId)
    {
        _callFlow.CallRecordId = callRecordId;
        return this;
    }

    /// <summary>
    /// Sets the tenant code.
    /// </summary>
    public CallFlowBuilder WithTenant(string tenantCode)
    {
        _callFlow.TenantCode = tenantCode;
        return this;
    }

    /// <summary>
    /// Sets the call direction.
    /// </summary>
    public CallFlowBuilder WithDirection(string direction)
    {
        _callFlow.CallDirection = direction;
        return this;
    }

    /// <summary>
    /// Sets the from and to phone numbers.
    /// </summary>
    public CallFlowBuilder WithPhoneNumbers(string from, string to)
    {
        // Sets both numbers together; WithFromNumber and WithToNumber set them one at a time, and
        // whichever runs last wins.
        _callFlow.FromNumber = from;
        _callFlow.ToNumber = to;
        return this;
    }

    /// <summary>
    /// Sets the from number.
    /// </summary>
    public CallFlowBuilder WithFromNumber(string from)
    {
        _callFlow.FromNumber = from;
        return this;
    }

    /// <summary>
    /// Sets the to number.
    /// </summary>
    public CallFlowBuilder WithToNumber(string to)
    {
        _callFlow.ToNumber = to;
        return this;
    }

    /// <summary>
    /// Sets the agent information (user and team).
    /// </summary>
    public CallFlowBuilder WithAgent(string userId, string teamId = null, string agentName = null)
    {
        // Passing only userId clears any team or agent name set earlier, because the optional
        // arguments default to null.
        _callFlow.UserId = userId;
        _callFlow.TeamId = teamId;
        _callFlow.AgentName = agentName;
        return this;
    }

    /// <summary>
    /// Sets the user ID.
    /// </summary>
    public CallFlowBuilder WithUserId(string userId)
    {
        _callFlow.UserId = userId;
        return this;
    }

    /// <summary>
    /// Sets the team ID.
    /// </summary>
    public CallFlowBuilder WithTeamId(string teamId)
    {
        _callFlow.TeamId = teamId;
        return this;
    }

    /// <summary>
    /// Sets the call capabilities.
    /// </summary>
    public CallFlowBuilder WithCapabilities(CallCapabilities capabilities)
    {
        _callFlow.Capabilities = capabilities;
        return this;
    }

    /// <summary>
    /// Sets the call medium.
    /// </summary>
    public CallFlowBuilder WithMedium(string medium)
    {
        _callFlow.CallMedium = medium;
        return this;
    }

    /// <summary>
    /// Sets a hunt group ID.
    /// </summary>
    public CallFlowBuilder WithHuntGroupId(string huntGroupId)
    {
        _callFlow.HuntGroupId = huntGroupId;
        return this;
    }

    /// <summary>
    /// Sets a campaign ID.
    /// </summary>
    public CallFlowBuilder WithCampaignId(string campaignId)
    {
        _callFlow.CampaignId = campaignId;
        return this;
    }

    /// <summary>
    /// Sets the route code.
    /// </summary>
    public CallFlowBuilder WithRouteCode(string routeCode)
    {
        _callFlow.RouteCode = routeCode;
        return this;
    }

    /// <summary>
    /// Sets the customer name.
    /// </summary>
    public CallFlowBuilder WithCustomerName(string customerName)
    {
        _callFlow.CustomerName = customerName;
        return this;
    }

    /// <summary>
    /// Builds and returns the CallFlow instance.
    /// </summary>
    public CallFlow Build()
    {
        // CreatedOn is stamped at Build time as a round-trip "o" string, not when the builder was
        // created, so calling Build again overwrites it.
        _callFlow.CreatedOn = DateTime.UtcNow.ToString("o");
        // Sequence numbers start at 1 so the first child call added gets number 1, matching the
        // flows made by CallFlowExtensions.CreateCallFlow.
        if (_callFlow.LastCallSequnceNo == 0)
        {
            _callFlow.LastCallSequnceNo = 1;
        }

        return _callFlow;
    }
}
