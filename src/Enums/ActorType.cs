/*
 * Who performed an action, numbered from 1 so the default value 0 matches no member; both JSON
 * libraries use member names.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ActorType
    {
        System = 1,
        Agent = 2,
        Customer = 3,
        AI = 4,
        Supervisor = 5
    }
}
