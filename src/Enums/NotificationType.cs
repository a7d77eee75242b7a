using System.Text.Json.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    // Application-Layer Enum (UI-Driven)
    // This enum defines what the portal UI will display for message types.
    // Naming Convention: Pascal Case
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum NotificationType
    {
        /// <summary>
        /// Both JSON converters write member names, so renaming a member changes the serialized
        /// value. NotSet is the default. Later members number implicitly, so inserting one mid-list
        /// shifts every numeric value after it.
        /// </summary>
        NotSet = 0,
        CallList,
        Misscall,
        Voicemail,
        CallWrapUp,
        BookmarkTriggered,
        ScheduledCalls,
        CampaignMembers,
        Campaigns,
        Lists,
        Teams,
        ShareCallRecord,
        DivertedCall,
        CoachingTips,
        DeletedScheduleCall
    }
}
