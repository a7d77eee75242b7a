using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The default caller id to be used for outbound dialling
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum DiallingPreference
{
    /// <summary>
    /// Calls are originated using the logged in Users direct extension number (PBX only)
    /// </summary>
    DirectNumber,
    /// <summary>
    /// Calls are originated using the main inbound caller-id team number.  
    /// </summary>
    TeamNumber,
    /// <summary>
    /// Calls are originated using a local presence caller-id if the outbound call matches one of the customer local country/region/state/city settings.
    /// </summary>
    LocalNumber
}
