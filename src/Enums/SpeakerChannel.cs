using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of speaker in a call transcript.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SpeakerChannel
{
	/// <summary>Unknown speaker channel.</summary>
	Unknown,
	/// <summary>Speaker is the agent.</summary>
	Agent,
	/// <summary>Speaker is the customer.</summary>
	Customer,
	/// <summary>Speaker is the system (e.g. IVR, recordings).</summary>
	System,
}
