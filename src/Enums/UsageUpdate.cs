using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Usage update type
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum UsageUpdate
{
    /// <summary>
    /// Call duration
    /// </summary>
    CallDuration,

    /// <summary>
    /// Recording duration
    /// </summary>
    RecordingDuration
}
