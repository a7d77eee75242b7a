using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Identifies what kind of entity owns a given audio media value in
/// <c>cyvitix.pbx_audios</c>. The audio value is otherwise opaque — callers must
/// supply a consistent (OwnerType, OwnerId, MediaPurpose) triple to look up
/// the right value. This lets the same physical table serve tenants (default
/// values), users (their mailbox greeting, ring tune) and teams (team holding
/// message, team unavailable message) without bolting on extra columns.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum MediaOwnerType
{
	/// <summary>
	/// "Tenant" default — used as the last-resort fallback when neither the
	/// user nor their team has an override for the requested purpose.
	/// </summary>
	Tenant,

	/// <summary>
	/// Per-user override — typically populated by the user-profile audio
	/// upload flow (e.g. their personal voicemail greeting).
	/// </summary>
	User,

	/// <summary>
	/// Per-team override — allows team supervisors to customise the
	/// experience their members see without affecting the wider tenant.
	/// </summary>
	Team
}
