/*
 * Whether an activity is personal or team-wide; Newtonsoft serializes it by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ActivityContext
    {
        Personal,
        Team
    }
}
