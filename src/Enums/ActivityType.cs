/*
 * Kinds of activity, from calls and emails to notes; Newtonsoft writes the member name.
 */
using Newtonsoft.Json;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum ActivityType
    {
        Call,
        CallRecord,
        Email,
        SMS,
        Schedule,
        Note,
        ConferenceCall
    }
}
