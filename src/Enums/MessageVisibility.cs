using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Specifies who should see a message.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum MessageVisibility
{
    /// <summary>
    /// Visible to agents (all users in the tenant).
    /// </summary>
    Agent = 1,

    /// <summary>
    /// Visible to supervisors and administrators only.
    /// </summary>
    Supervisor = 2,

    /// <summary>
    /// Visible to specific team members.
    /// </summary>
    Team = 3,

    /// <summary>
    /// System-wide visibility for administrative use.
    /// </summary>
    System = 4
}
