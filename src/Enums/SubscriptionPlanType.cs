using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of subscription plan - Starter or Essential or Enterprise
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SubscriptionPlanType
{
	/// <summary>Starter plan — entry level.</summary>
	Starter,
	/// <summary>Essential plan — mid tier.</summary>
	Essential,
	/// <summary>Enterprise plan — full features.</summary>
	Enterprise,
}
