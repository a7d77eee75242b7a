using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// AI Suggestion Status
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SuggestionStatus
{
	/// <summary>Suggestion is pending review.</summary>
	Pending,
	/// <summary>Suggestion has been approved.</summary>
	Approved,
	/// <summary>Suggestion has been rejected.</summary>
	Rejected
}
