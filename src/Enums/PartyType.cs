using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Types of parties/entities that can be involved in tasks and notes.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PartyType
{
	/// <summary>Unknown party type.</summary>
	Unknown = 0,
	/// <summary>An individual person.</summary>
	Person,
	/// <summary>An organisation.</summary>
	Organization
}
