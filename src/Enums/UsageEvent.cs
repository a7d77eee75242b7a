using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of the event that can generate usage from a call - Termination or Transcription or Recording
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum UsageEvent
{
    /// <summary>No usage event.</summary>
    NotSet,
    /// <summary>Local outgoing call — charged per minute.</summary>
    LocalOutgoingCallUsage,
    /// <summary>International outgoing call — charged per minute.</summary>
    InternationalOutgoingCallUsage,
    /// <summary>Toll-free outgoing call — charged per minute.</summary>
    TollFreeOutgoingCallUsage,
    /// <summary>Incoming call — charged per minute.</summary>
    IncomingCallUsage,
    /// <summary>Call recording — charged per call.</summary>
    RecordingUsage,
    /// <summary>Transcription processing — charged per call.</summary>
    TranscriptionUsage,
    /// <summary>SMS message — charged per message.</summary>
    SmsUsage,
    /// <summary>Email — charged per email.</summary>
    EmailUsage,
}
