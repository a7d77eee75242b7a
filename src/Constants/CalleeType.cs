using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Constants;

/// <summary>
/// Kind of party a call record was made to; stored by member name.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum CalleeType
{
	Unknown,
	Contact,
	Lead,
	Account,
	Agent,
	Opportunity,
	User,
	Team
}
