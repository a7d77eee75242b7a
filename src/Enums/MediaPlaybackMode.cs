using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Tells the dialplan how to render an audio asset — either as a static
/// recording (uploaded .wav/.mp3, served back with playback) or as text that
/// FreeSWITCH speaks via mod_speak + the TTS bridge service. Picked per
/// (OwnerType, OwnerId, MediaPurpose) lookup; falls back to Recorded if a
/// row doesn't specify.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum MediaPlaybackMode
{
	/// <summary>File contains audio data (default, existing behaviour).</summary>
	Recorded,
	/// <summary>File contains UTF-8 text that FreeSWITCH will synthesise on demand.</summary>
	Tts
}
