/*
 * Explicitly numbered tip kinds: Default at 0, AI and Manual at 1 and 2, then connection,
 * small-context and parser cases; written by name in JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CoachingTip
    {
        Default = 0,
        AI = 1,
        Manual = 2,
        ConnectionError = 3,
        SmallContext = 4,
        ParserError = 5,
    }
}
