using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// A dated closure or special-hours window on a <see cref="BusinessSchedule"/>.
/// </summary>
public class BusinessScheduleHoliday : EntityIdentity
{
    /// <summary>
    /// Links to the schedule row by its numeric identity id.
    /// </summary>
    public long ScheduleId { get; set; }

    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The day to match. Its time part carries no meaning here, because partial hours use StartTime
    /// and EndTime.
    /// </summary>
    public DateTime HolidayDate { get; set; }

    /// <summary>When true the whole day is closed; StartTime/EndTime are ignored.</summary>
    public bool IsClosed { get; set; } = true;

    /// <summary>"HH:mm"; only meaningful when <see cref="IsClosed"/> is false.</summary>
    public string? StartTime { get; set; }

    /// <summary>"HH:mm"; only meaningful when <see cref="IsClosed"/> is false.</summary>
    public string? EndTime { get; set; }
}
