using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of role in a company - User or Manager or Admin
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum RoleType
{
	/// <summary>Standard agent user.</summary>
	User,
	/// <summary>Manager with supervisory access.</summary>
	Manager,
	/// <summary>Tenant administrator.</summary>
	Admin,
}
