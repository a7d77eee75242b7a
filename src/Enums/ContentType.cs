/*
 * Kind of content attached, with None at 0 as the default; written by member name in both JSON
 * libraries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ContentType
    {
        None = 0,
        CallAssist = 1,
        Notes = 2
    }
}
