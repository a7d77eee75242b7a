/*
 * Client device platforms with lowercase members, written as-is by both JSON libraries; android is
 * 0 and the default.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceType
    {
        android,
        ios,
        web,
        desktop
    }
}
