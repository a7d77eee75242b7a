using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of shift schedule - Schedules or UnSchedule or Optimized
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum ScheduleType
{
	/// <summary>Fixed recurring schedule.</summary>
	Scheduled,
	/// <summary>Ad-hoc / non-recurring schedule.</summary>
	UnScheduled,
	/// <summary>Optimised schedule based on historical demand.</summary>
	Optimized
}
