using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Identifies how the call recording is stored — in DrameRix's own blob storage or by an external service such as Twilio.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum RecordingService
{
	/// <summary>
	/// The recording is stored and served by DrameRix. RecordingUrl points to the DrameRix server endpoint.
	/// </summary>
	DrameRix,

	/// <summary>
	/// The recording is stored externally by Twilio. RecordingUrl is empty; the Twilio RecordingSid holds the reference.
	/// </summary>
	Twilio
}
