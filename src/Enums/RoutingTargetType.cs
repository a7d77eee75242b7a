using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Unified routing target. Extends the legacy skills/flags RoutingTarget
/// with Queue, RingGroup, IvrMenu, VoicemailBox, RPAgent.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum RoutingTargetType
{
	/// <summary>Route directly to a user.</summary>
	User = 1,
	/// <summary>Route to a team (ring all members).</summary>
	Team = 2,
	/// <summary>Route into a call-centre queue.</summary>
	Queue = 3,
	/// <summary>Route to a ring group.</summary>
	RingGroup = 4,
	/// <summary>Route to an IVR menu.</summary>
	IvrMenu = 5,
	/// <summary>Route to a voicemail box.</summary>
	VoicemailBox = 6,
	/// <summary>Route to an RP (collaboration) agent.</summary>
	RPAgent = 7
}
