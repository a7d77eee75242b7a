using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Sync status of an external CRM link.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum ExternalLinkSyncStatus
{
	/// <summary>Pending — not yet synced to external CRM.</summary>
	Pending, // Not Yet Synced
	/// <summary>Synced — successfully synced to external CRM.</summary>
	Synced,
	/// <summary>Failed — sync attempt failed.</summary>
	Failed,
	/// <summary>Conflict — multiple records detected for the same lookup.</summary>
	Conflict // Multiple Records Detected
}
