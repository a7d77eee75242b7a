using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// What the audio recording in <c>cyvitix.pbx_audios</c> is going to be played for —
/// drives which file the dialplan picks when a caller hits a given branch. Each
/// (tenant, owner, purpose) tuple has its own recording_blob row.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum MediaPurpose
{
	/// <summary>User's personal voicemail greeting — played when the callee doesn't answer.</summary>
	Voicemail,
	/// <summary>On-hold music — played while a call is parked.</summary>
	Hold,
	/// <summary>"Please wait you will be served" — played while a caller sits in a queue.</summary>
	Waiting,
	/// <summary>Welcome prompt played when a call lands on the IVR or first-contact line.</summary>
	Welcome,
	/// <summary>Menu prompt played when an IVR/ring-group invites the caller to press a digit.</summary>
	MenuIvr,
	/// <summary>"You've called outside business hours" prompt.</summary>
	OutOfHours,
	/// <summary>"User is not available" prompt — played when DND or no-answer fires.</summary>
	NotAvailable,
	/// <summary>Ringtone played to the calling party while the callee's phone rings.</summary>
	Ringtone
}
