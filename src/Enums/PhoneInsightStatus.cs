using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Lifecycle state of a PhoneInsight.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PhoneInsightStatus
{
	/// <summary>Number is reputable and safe to call.</summary>
	Recommended = 0,
	/// <summary>Number is disconnected or unreachable.</summary>
	Dead = 1,
	/// <summary>Number exists but is flagged as problematic (spam, wrong numbers, etc.).</summary>
	PoorlyAdvised = 2
}
