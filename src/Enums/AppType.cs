/*
 * Client app identifiers with lowercase member names, which both JSON libraries write verbatim as
 * the serialized strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AppType
    {
        rp4snative,
        rp4s,
        rocketcellapp
    }
}
