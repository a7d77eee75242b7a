using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Current GDPR status of an email
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum GDPRStatus
{
    /// <summary>
    /// GDPR Marketing email has not requested yet
    /// </summary>
    NotRequested,

    /// <summary>
    /// Email user has opted in for marketing emails
    /// </summary>
    OptedIn,

    /// <summary>
    /// Email user has opted out for marketing emails
    /// </summary>
    OptedOut,
}
