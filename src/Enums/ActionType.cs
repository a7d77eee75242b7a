using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Kind of action raised from a bookmark or call; stored by member name, so renaming a member breaks stored rows.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum ActionType
{
	Account,
	Alert,
	Case,
	Contact,
	Custom,
	Email,
	Event,
	Lead,
	NextStep,
	Note,
	Opportunity,
	Question,
	ScheduleCallback,
	Sms,
	Task
}
