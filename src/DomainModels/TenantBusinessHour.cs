/*
 * Stores one weekday's business-hours window for a tenant and converts it to and from the Timeslot
 * model, copying the same four fields both ways.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Time;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class TenantBusinessHour : EntityV2
{
    public string DayOfTheWeek { get; set; } = string.Empty;
    public string StartTime { get; set; } = string.Empty;
    public string EndTime { get; set; } = string.Empty;
    public bool IsActive { get; set; } = false;

    /// <summary>
    /// Adds the tenant code and a UTC creation time, which the Timeslot does not carry; Id is not
    /// set here.
    /// </summary>
    public static TenantBusinessHour FromTimeslot(Timeslot slot, string tenantCode)
    {
        return new TenantBusinessHour
        {
            DayOfTheWeek = slot.DayOfTheWeek,
            IsActive = slot.IsActive,
            StartTime = slot.StartTime,
            EndTime = slot.EndTime,
            TenantCode = tenantCode,
            CreatedDate = DateTime.UtcNow
        };
    }

    /// <summary>
    /// Drops the tenant code, id and dates, and returns only the weekday, active flag and times.
    /// </summary>
    public Timeslot ToTimeslot()
    {
        return new Timeslot
        {
            DayOfTheWeek = DayOfTheWeek,
            IsActive = IsActive,
            StartTime = StartTime,
            EndTime = EndTime
        };
    }
}
