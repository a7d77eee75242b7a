/*
 * Result of an access attempt; Newtonsoft writes it as the member name, not a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AccessOutcome
    {
        Success,
        Failed
    }
}
