using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// WhatsApp Delivery status.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum WhatsAppDeliveryStatus
{
	/// <summary>Message was delivered to the recipient.</summary>
	Delivered,
	/// <summary>Message was read by the recipient.</summary>
	Read,
	/// <summary>Delivery status is unknown.</summary>
	Unknown
}
