using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of SIP provider - Twilio or Gradwell
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SIPProvider
{
    /// <summary>Twilio SIP provider.</summary>
    Twilio,
    /// <summary>Gradwell SIP provider.</summary>
    Gradwell,
}
