using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of speaker in a call transcript.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SpeakerType
{
	/// <summary>Speaker type not yet determined.</summary>
	NotSet,
	/// <summary>Speaker is the agent.</summary>
	Agent,
	/// <summary>Speaker is the contact/customer.</summary>
	Contact,
}
