using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The category of the event.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EventCategory
{
    /// <summary>
    /// System events (Connection, Disconnection, etc.)
    /// </summary>
    System = 1,

    /// <summary>
    /// Telephony signaling (Ring, Answer, Transfer)
    /// </summary>
    Routing = 2,

    /// <summary>
    /// Media control (Recording start/stop, Mute)
    /// </summary>
    Media = 3,

    /// <summary>
    /// Speech-to-text events
    /// </summary>
    Transcript = 4,

    /// <summary>
    /// Text messages within call
    /// </summary>
    Chat = 5,

    /// <summary>
    /// User actions for marking moments
    /// </summary>
    Bookmark = 6,

    /// <summary>
    /// AI-generated insights
    /// </summary>
    AI = 7,

    /// <summary>
    /// Engagement score and customer emotional state events
    /// </summary>
    Engagement = 8
}
