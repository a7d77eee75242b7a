using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Identifies what kind of PBX object a PbxObjectId refers to in dynamic_pbx_objects.
/// Extend this enum whenever a new PBX entity type is added — never store raw strings.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PbxObjectType
{
	/// <summary>Placeholder / unknown leaf type (FK slot 0).</summary>
	Unknown      = 0,
	/// <summary>
	/// Numbers are fixed explicitly and act as foreign-key slots, so existing values must never be
	/// renumbered or reused.
	/// </summary>
	Queue        = 1,
	QueueMember  = 2,
	RingGroup    = 3,
	RingGroupMember = 4,
	IvrMenu      = 5,
	IvrOption    = 6,
	Flow         = 7,
	/// <summary>A single branch step inside a Flow (flow_steps row).</summary>
	FlowStep     = 8,
	TimeGroup    = 9,
	Announcement = 10,
	MohClass     = 11,
	MohFile      = 12,
	BlacklistCaller = 13,
	BlacklistHighRisk = 14,
	CallerRoute  = 15,
	SupervisorConfig = 16,
	SupervisorExtension = 17,
	VoicemailBox = 18,
	/// <summary>A PBX extension row (extensions table) — links to the extension XML config.</summary>
	Extension    = 19
}
