using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of user license status allocated - Active or Inactive
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum UserSubscriptionStatusType
{
	/// <summary>License is inactive.</summary>
	Inactive,
	/// <summary>License is active.</summary>
	Active,
}
