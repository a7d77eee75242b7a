/*
 * Who an activity is assigned to: a team, an individual or a hunt group, serialized by name in
 * both JSON libraries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AssigneeType // For Activity
    {
        Team,

        Individual,

        HuntGroup
    }

}
