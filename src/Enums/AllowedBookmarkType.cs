/*
 * Bookmark sources that may be allowed; only Newtonsoft has a string converter here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AllowedBookmarkType
    {
        CallAssist,
        Bookmark,
        ActionEngine,
        VoiceControl
    }
}
