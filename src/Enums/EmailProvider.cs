using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Email provider for sending emails
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EmailProvider
{
	/// <summary>
	/// SendGrid
	/// </summary>
	SendGrid,
	/// <summary>
	/// GMail or Google Workspace through Google OAuth/App
	/// </summary>
	GMail,
	/// <summary>
	/// Standard SMTP
	/// </summary>
	SMTP
}
