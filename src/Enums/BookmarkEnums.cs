/*
 * Enums classifying bookmarks and their rules; each carries converters so Newtonsoft and
 * System.Text.Json both write member names rather than numbers.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkType
    {
        /// <summary>
        /// Automated is 0, the default for an unset field.
        /// </summary>
        Automated = 0,
        Manual = 1,
        /// <summary>
        /// Shares names with AllowedBookmarkType but not their numbers (Bookmark is 2 here and 1
        /// there), so convert between the two by name, not by casting.
        /// </summary>
        Bookmark = 2,
        ActionEngine = 3,
        CallAssist = 4
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkTrigger
    {
        Agent = 0,
        Customer = 1,
        Anyone = 2
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkRuleGroupAssignType
    {
        /// <summary>
        /// Starts at 1, so a default 0 matches no assignment type.
        /// </summary>
        Team = 1,
        RingGroup = 2,
        Queue = 3
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkNotifier
    {
        User,
        Manager
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkPriority
    {
        /// <summary>
        /// Implicitly numbered 0 to 3 in rising order, so Low is the default.
        /// </summary>
        Low,
        Medium,
        High,
        Critical
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkVisibility
    {
        /// <summary>
        /// NotSet is 0, so an unassigned visibility stays distinct from Anyone.
        /// </summary>
        NotSet = 0,
        Anyone = 1,
        ManagerOnly = 2
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkStatus
    {
        /// <summary>
        /// Pending is 0, so a fresh value starts out pending.
        /// </summary>
        Pending = 0,
        Approved = 1,
        Rejected = 2
    }
}
