/*
 * Campaign enums; the status enum serializes by name in both JSON libraries, while the event
 * status has only the Newtonsoft converter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    public enum CampaignEventStatus
    {
        Completed, // 0
        Failed, // 1
        Upcoming, // 2
    }


    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CampaignStatus
    {
        /// <summary>
        /// Active is 0, the default.
        /// </summary>
        Active,
        Inactive,
        Archive,
        Draft
    }
}
