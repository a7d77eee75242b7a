using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of SMS Delivery status from Twilio.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SmsDeliveryStatus
{
	/// <summary>SMS is still in transit.</summary>
	InTransit,
	/// <summary>SMS was successfully delivered.</summary>
	Delivered,
	/// <summary>SMS delivery status is unknown.</summary>
	Unknown
}
