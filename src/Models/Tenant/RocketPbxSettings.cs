using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// Rocket PBX company settings. GroupType is a non-nullable enum, so an unset value falls back to
/// the enum's default member.
/// </summary>
public class RocketPbxSettings
{
    /// <summary>
    /// Rocket PBX Company ID for API calls
    /// </summary>
    public string? CompanyId { get; set; }

    /// <summary>
    /// Default group type for this tenant
    /// </summary>
    public GroupType GroupType { get; set; }

    /// <summary>
    /// SIP host for originated outbound calls.
    /// Example: "sip.pbx.example" or "sip.pbx.example:5060"
    /// </summary>
    public string? SipHost { get; set; }
}
