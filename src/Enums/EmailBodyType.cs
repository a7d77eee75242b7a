using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The email body type of email
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EmailBodyType
{
	/// <summary>
	/// Plain text email
	/// </summary>
	PlainText,
	/// <summary>
	/// HTML email
	/// </summary>
	Html,
}
