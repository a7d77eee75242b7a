using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The source / strategy used to pick the CallerIdNumber presented to the
/// customer for outbound calls.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum OutgoingCallerIdPreference
{
	/// <summary>Use the customer's organisation-level outgoing phone number from settings.</summary>
	Organisation,
	/// <summary>Use the team's outgoing phone number.</summary>
	Team,
	/// <summary>Use the individual user's own caller id number.</summary>
	Personal,
	/// <summary>Use a local-presence pool number matched to the destination's geography.</summary>
	LocalPresence,
	/// <summary>Use the queue's outgoing caller id.</summary>
	Queue,
	/// <summary>Use the ring group's outgoing caller id.</summary>
	RingGroup,
	/// <summary>Use the IVR's outgoing caller id.</summary>
	Ivr
}
