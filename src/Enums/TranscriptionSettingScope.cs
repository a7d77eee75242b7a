using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The scope level at which a transcription setting applies.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum TranscriptionSettingScope
{
	/// <summary>Tenant-wide transcription defaults.</summary>
	Tenant,
	/// <summary>Team-specific transcription defaults.</summary>
	Team,
	/// <summary>User-specific transcription overrides.</summary>
	User
}
