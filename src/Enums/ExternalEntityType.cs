using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of external CRM entity.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum ExternalEntityType
{
	/// <summary>Unknown or unspecified entity type.</summary>
	Unknown,
	/// <summary>A contact / person record.</summary>
	Contact,
	/// <summary>An account / organisation record.</summary>
	Account,
	/// <summary>An opportunity / deal record.</summary>
	Opportunity,
	/// <summary>A case / ticket record.</summary>
	Case,
}
