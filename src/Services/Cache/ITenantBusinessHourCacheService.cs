using CYVITIX.Service.Datastore.Postgres.Models.Time;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Cache contract for a tenant's operating-hour timeslots, read through on miss and kept current by
/// overwrite or invalidation.
/// </summary>
public interface ITenantBusinessHourCacheService
{
    /// <summary>
    /// Returns the operating-hour timeslots for the tenant, using the
    /// "tenant business hour" cache key. On cache miss, loads from DB and refreshes.
    /// </summary>
    Task<IReadOnlyList<Timeslot>> GetHoursAsync(string tenantCode, CancellationToken cancellationToken = default);

    /// <summary>Overwrite the cached copy (used by the recompute path).</summary>
    Task SetHoursAsync(string tenantCode, IReadOnlyList<Timeslot> hours);

    /// <summary>Remove the cached copy so the next read re-loads from DB.</summary>
    Task InvalidateAsync(string tenantCode);
}
