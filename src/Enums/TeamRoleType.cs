using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of role in a team - Admin or Member
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum TeamRoleType
{
	/// <summary>Team administrator.</summary>
	Admin,
	/// <summary>Standard team member.</summary>
	Member,
}
