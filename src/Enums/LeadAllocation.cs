using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Options available for allocating leads to team members
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum LeadAllocation
{
    /// <summary>
    /// Calls are distributed using round robin approach.
    /// </summary>
    NoPreference,

    /// <summary>
    /// Calls are assigned to the account owner.
    /// </summary>
    AccountOwner,

    /// <summary>
    /// Calls are assigned to the team member who has spoken to the client before.
    /// </summary>
    CallHistory

}
