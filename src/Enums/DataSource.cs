/*
 * Where data originated, serialized by member name in both JSON libraries, so the member spelling
 * is the wire value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum DataSource
    {
        DrameRix,
        Google,
        Salesforce
    }
}
