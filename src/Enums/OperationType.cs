using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Defines the type of permitted operations for a given resource/action
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum OperationType
{
	/// <summary>No operation — no access granted.</summary>
	None,
	/// <summary>Read-only access.</summary>
	Read,
	/// <summary>Full write access (create, update, delete).</summary>
	Write,
}
