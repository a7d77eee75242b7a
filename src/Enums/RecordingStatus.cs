using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Lifecycle state of a call recording.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum RecordingStatus
{
    /// <summary>Recording has been queued and is awaiting processing.</summary>
    Pending,

    /// <summary>Recording is being encoded or uploaded.</summary>
    Processing,

    /// <summary>Recording is ready and available for playback.</summary>
    Ready,

    /// <summary>Recording processing failed.</summary>
    Failed,

    /// <summary>Recording has been archived and removed from active storage.</summary>
    Archived,

    /// <summary>Recording has been deleted (soft delete).</summary>
    Deleted,

    /// <summary>
    /// Recording has been redacted in response to a GDPR right-to-erasure request.
    /// The audio file has been overwritten with silence, the CallTranscripts rows
    /// for this call have been cleared, and the recording is no longer playable.
    /// Aggregate metadata (duration, caller, agent, timestamps) is preserved so
    /// the call still appears in analytics — with no PII attached.
    /// </summary>
    Redacted
}
