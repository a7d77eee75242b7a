using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The direction of the email
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EmailDirection
{
    /// <summary>
    /// Inbound email
    /// </summary>
    Inbound,
    /// <summary>
    /// Outbound email
    /// </summary>
    Outbound
}
