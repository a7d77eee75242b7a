using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of topic - Campaign or Opportunity or Case or Nurturing or Other
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum TopicType
{
	/// <summary>Campaign topic.</summary>
	Campaign,
	/// <summary>Opportunity topic.</summary>
	Opportunity,
	/// <summary>Case topic.</summary>
	Case,
	/// <summary>Nurturing topic.</summary>
	Nurturing,
	/// <summary>Other topic.</summary>
	Other
}
