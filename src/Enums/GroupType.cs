using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of group - Parallel or Sequential or Queue
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum GroupType
{
	/// <summary>Parallel — ring all members simultaneously.</summary>
	Parallel,
	/// <summary>Sequential — ring members one at a time in priority order.</summary>
	Sequential,
	/// <summary>Queue — members pull from a shared queue.</summary>
	Queue,
}
