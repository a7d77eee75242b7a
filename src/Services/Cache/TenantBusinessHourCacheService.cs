/*
 * Serves a tenant's weekly business hours from one Redis key, falling back to the database on a
 * miss. GetHoursAsync reads the key; on a miss it loads non-deleted rows, sorts them Monday to
 * Sunday, converts each to a Timeslot, and writes the list back through SetHoursAsync before
 * returning it. SetHoursAsync and InvalidateAsync let callers overwrite or drop the cached list
 * after edits, and both use the same BuildKey format.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.Time;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Redis-backed implementation of <see cref="ITenantBusinessHourCacheService"/>. Single
/// round-trip per tenant — caches the full weekly schedule as a single
/// <see cref="List{Timeslot}"/> under <c>TenantBusinessHours:{tenantCode}</c>.
/// </summary>
public class TenantBusinessHourCacheService : ITenantBusinessHourCacheService
{
    /// <summary>Canonical day order so the cached list is stable across refreshes.</summary>
    private static readonly string[] DayOrder =
    {
        DayOfWeek.Monday.ToString(),
        DayOfWeek.Tuesday.ToString(),
        DayOfWeek.Wednesday.ToString(),
        DayOfWeek.Thursday.ToString(),
        DayOfWeek.Friday.ToString(),
        DayOfWeek.Saturday.ToString(),
        DayOfWeek.Sunday.ToString()
    };

    private readonly IRedisCacheService _redis;
    private readonly RedisTimeToLiveConfiguration _ttl;
    private readonly IEntityV2Repository<TenantBusinessHour> _hours;
    private readonly ILogger<TenantBusinessHourCacheService> _logger;

    public TenantBusinessHourCacheService(
        IRedisCacheService redis,
        IOptions<RedisTimeToLiveConfiguration> ttl,
        IEntityV2Repository<TenantBusinessHour> hours,
        ILogger<TenantBusinessHourCacheService> logger)
    {
        _redis = redis;
        // Read once here, so ResolveTtl sees the configuration as it stood when this service was
        // built.
        _ttl = ttl.Value;
        _hours = hours;
        _logger = logger;
    }

    public async Task<IReadOnlyList<Timeslot>> GetHoursAsync(string tenantCode, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(tenantCode)) throw new ArgumentNullException(nameof(tenantCode));

        var cacheKey = BuildKey(tenantCode);
        var cached = await _redis.TryGetWithKeyAsync<List<Timeslot>>(cacheKey).ConfigureAwait(false);
        // An empty cached list counts as a hit, so a tenant with no hours is not reloaded until
        // the entry expires or is invalidated.
        if (cached is not null) return cached;

        _logger.LogDebug("Business hours cache miss for {TenantCode}", tenantCode);
        var rows = await _hours.GetAsync(tenantCode,
            predicate: h => !h.IsDeleted,
            cancellationToken: cancellationToken).ConfigureAwait(false);

        var slots = rows
            .OrderBy(r =>
            {
                // Matches against DayOrder ignoring case: monday sorts at 0, Sunday at 6, and an
                // unrecognised name gets 99 so it sorts after Sunday. OrderBy is stable, so rows
                // for the same day keep the repository's order.
                var idx = Array.FindIndex(DayOrder, d => string.Equals(d, r.DayOfTheWeek, StringComparison.OrdinalIgnoreCase));
                return idx >= 0 ? idx : 99;
            })
            .Select(r => r.ToTimeslot())
            .ToList();

        await SetHoursAsync(tenantCode, slots).ConfigureAwait(false);
        return slots;
    }

    public async Task SetHoursAsync(string tenantCode, IReadOnlyList<Timeslot> hours)
    {
        if (string.IsNullOrEmpty(tenantCode)) throw new ArgumentNullException(nameof(tenantCode));
        // A null list is stored as an empty one, which GetHoursAsync then treats as a valid hit.
        var payload = hours?.ToList() ?? new List<Timeslot>();
        var ttl = ResolveTtl();
        await _redis.CacheWithKeyAsync(BuildKey(tenantCode), payload, ttl).ConfigureAwait(false);
    }

    public Task InvalidateAsync(string tenantCode)
    {
        // Null or empty tenant codes are ignored rather than thrown on, unlike the get and set
        // paths.
        if (string.IsNullOrEmpty(tenantCode)) return Task.CompletedTask;
        return _redis.CacheEvictWithKeyAsync<List<Timeslot>>(BuildKey(tenantCode));
    }

    private static string BuildKey(string tenantCode) => $"TenantBusinessHours:{tenantCode}";

    private TimeSpan? ResolveTtl()
    {
        // Business hours rarely change — default to a 24 hour TTL.
        // Operators can override by adding a TenantBusinessHour entry to RedisTimeToLiveConfiguration.
        if (_ttl.DurationInMinutes is not null &&
            _ttl.DurationInMinutes.TryGetValue("TenantBusinessHour", out var minutes) &&
            minutes.HasValue && minutes.Value > 0)
        {
            // An entry of 90 gives a 90-minute TTL; a missing, null, zero or negative entry falls
            // through to 24 hours.
            return TimeSpan.FromMinutes(minutes.Value);
        }
        return TimeSpan.FromHours(24);
    }
}
