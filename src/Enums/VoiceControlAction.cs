using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Voice control action on a call recording.
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum VoiceControlAction
{
	/// <summary>Start recording the call.</summary>
	StartRecording,
	/// <summary>Stop the call recording.</summary>
	StopRecording,
	/// <summary>Pause the call recording.</summary>
	PauseRecording,
	/// <summary>Resume the paused call recording.</summary>
	ResumeRecording
}
