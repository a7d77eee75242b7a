/*
 * Call lifecycle events recorded for auditing, from initiation through hold, queue, wrap-up and
 * hangup; both JSON libraries write member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AuditEventType
    {
        Initiated,
        Ringing,
        Answered,
        InProgress,
        Busy,
        Voicemail,
        OnHold,
        UnHold,
        Queued,
        DeQueued,
        Forwarded,
        WrapUpStarted,
        WrapUpPaused,
        WrapUpCompleted,
        Hangup,
        RouteSelection,
        RecordingPaused,
        RecordingResumed,
        BookmarkTriggered,
	    /// <summary>
	    /// Last member; appending new ones after it keeps the implicit numbers of existing members
	    /// unchanged.
	    /// </summary>
	    Diverted
    }
}
