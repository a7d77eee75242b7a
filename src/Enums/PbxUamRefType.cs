using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Identifies what type of entity is referenced in a PBX resource instance (flow, queue, ring group, IVR).
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PbxUamRefType
{
	/// <summary>Reference to a user.</summary>
	User = 1,
	/// <summary>Reference to a team.</summary>
	Team = 2,
	/// <summary>Reference to a phone number.</summary>
	PhoneNumber = 3,
	/// <summary>Reference to a queue.</summary>
	Queue = 10,
	/// <summary>Reference to a ring group.</summary>
	RingGroup = 11,
	/// <summary>Reference to an IVR menu.</summary>
	IvrMenu = 12,
}
