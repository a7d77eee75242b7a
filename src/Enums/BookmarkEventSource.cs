using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    /// <summary>
    /// Origin of a bookmark event, persisted on CallBookmarkEvent.Source.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkEventSource
    {
        /// <summary>Matched a configured rule.</summary>
        RuleMatch = 0,

        /// <summary>Detected by an AI model (e.g. question-detection, sentiment-analysis).</summary>
        AIDetection = 1,

        /// <summary>Created manually by an agent or supervisor.</summary>
        Manual = 2,
    }
}
