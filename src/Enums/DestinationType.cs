/*
 * Routing destination kinds; EnumMember values make Newtonsoft read and write lowercase strings
 * such as "internal" instead of the member names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DestinationType
    {
        [EnumMember(Value = "internal")]
        Internal,

        [EnumMember(Value = "external")]
        External,

        [EnumMember(Value = "connexml")]
        Connexml,
    }
}
