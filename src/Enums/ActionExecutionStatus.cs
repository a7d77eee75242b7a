/*
 * Execution states of an action; both JSON libraries write the member name as a string, so
 * renaming a member changes the serialized value.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ActionExecutionStatus
    {
        Pending,
        Ready,
        InProgress,
        Completed,
        Failed,
        Skipped,
        Cancelled,
        Priority
    }
}
