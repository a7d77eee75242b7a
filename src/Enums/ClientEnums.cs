/*
 * Client classification and access state, both serialized by member name through Newtonsoft;
 * Customer and Active are the defaults at 0.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ClientType
    {
        Customer = 0,
        Partner = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ClientAccessStatus
    {
        Active,
        ReadOnly,
        Deactivated
    }
}
