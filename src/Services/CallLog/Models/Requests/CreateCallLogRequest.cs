using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

/// <summary>
/// Request to open a call record. Only TenantCode and the two phone numbers must be set; every
/// other link may be omitted.
/// </summary>
public record CreateCallLogRequest
{
    public required string TenantCode { get; init; }
    public string? RemoteId { get; init; }
    public string? UserId { get; init; }   // agent / user id
    public string? TeamId { get; init; }   // team id
    public Guid? PartyId { get; init; }
    public required string CustomerPhone { get; init; }
    public required string AgentPhone { get; init; }
    /// <summary>
    /// Not marked required, so an unset Direction or Medium takes the enum's zero value rather than
    /// failing.
    /// </summary>
    public CallType Direction { get; init; }
    public CallMedium Medium { get; init; }
    public string? CampaignId { get; init; }
    public string? CrmObjectId { get; init; }
    public string? CrmObjectType { get; init; }
    public string? CallEventId { get; init; }

    /// <summary>
    /// True when this call may be recorded. Defaults to true.
    /// </summary>
    public bool AllowedToRecord { get; init; } = true;

    /// <summary>
    /// Initial call status.
    /// Defaults to "initiated" when not specified.
    /// </summary>
    public string InitialStatus { get; init; } = "initiated";
}
