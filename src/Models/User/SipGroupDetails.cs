/*
 * Mutable data holder pairing a SIP group ID with a destination type, a ring timeout and three
 * optional agent destinations.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.User;

public class SipGroupDetails
{
    /// <summary>
    /// Starts as an empty string rather than null, unlike the three nullable destination strings.
    /// </summary>
    public string SipGroupId { get; set; } = string.Empty;
    public DestinationType DestinationType { get; set; }
    public int RingTimeOut { get; set; } = 30;
    public string? AgentLoginDestination { get; set; }
    public string? AgentLogoutDestination { get; set; }
    public string? AgentOffhookDestination { get; set; }
}
