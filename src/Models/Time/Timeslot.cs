namespace CYVITIX.Service.Datastore.Postgres.Models.Time;

/// <summary>
/// Opening window for one day of the week, with times as hh:mm text.
/// </summary>
public class Timeslot
{
    public string DayOfTheWeek { get; set; }
    public bool IsActive { get; set; }
    public string StartTime { get; set; }
    public string EndTime { get; set; }
}
