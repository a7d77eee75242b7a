using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The severity level of a system message.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum MessageSeverity
{
    /// <summary>
    /// Informational — general notifications providing helpful information to users (e.g., new features).
    /// </summary>
    Info = 1,

    /// <summary>
    /// Warning — indicates potential issues or required actions (e.g., low license count).
    /// </summary>
    Warning = 2,

    /// <summary>
    /// Critical — serious issues requiring immediate attention (e.g., system outages).
    /// </summary>
    Critical = 3
}
