using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of license - AI, Lite, Power, EssentialPlus, Essentials, Starter
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum LicenseType
{
	/// <summary>AI license — full AI/transcription features.</summary>
	AI,
	/// <summary>Lite license — basic call handling.</summary>
	Lite,
	/// <summary>Power license — advanced features.</summary>
	Power,
	/// <summary>EssentialPlus license — mid-tier with extended features.</summary>
	EssentialPlus,
	/// <summary>Essentials license — standard feature set.</summary>
	Essentials,
	/// <summary>Starter license — limited features (default).</summary>
	Starter,
}
