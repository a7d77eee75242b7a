using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    /// <summary>
    /// Per-leg routing for Salesforce duplicate-record prevention on agent-to-agent calls.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AgentToAgentSalesforceSyncMode
    {
        /// <summary>
        /// Both is 3, equal to Caller | Callee numerically, but the enum is not marked as flags.
        /// </summary>
        None = 0,
        Caller = 1,
        Callee = 2,
        Both = 3,
    }
}
