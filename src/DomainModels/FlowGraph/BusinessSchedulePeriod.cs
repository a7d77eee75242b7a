using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// A single weekly open window on a <see cref="BusinessSchedule"/>. Times are
/// local to the schedule's <c>TimeZone</c>.
/// </summary>
public class BusinessSchedulePeriod : EntityIdentity
{
    /// <summary>
    /// Several period rows with the same day are allowed, giving split shifts, for example 09:00 to
    /// 12:00 and 13:00 to 17:30.
    /// </summary>
    public long ScheduleId { get; set; }

    /// <summary>Mon, Tue, Wed, Thu, Fri, Sat, Sun (three-letter).</summary>
    public string DayOfWeek { get; set; } = string.Empty;

    /// <summary>"HH:mm", e.g. 09:00.</summary>
    public string StartTime { get; set; } = string.Empty;

    /// <summary>"HH:mm", e.g. 17:30.</summary>
    public string EndTime { get; set; } = string.Empty;
}
