/*
 * Caches License records in Redis per tenant and license type, reading through to the repository
 * on a miss. Get, set and remove all build the key with GetCacheKey, so the entry
 * SetLicenseInCache writes is the one the others read and evict. Its expiry comes from the
 * configured License duration.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class LicenseCacheService : ILicenseCacheService
{
    private readonly IRedisCacheService _redisCacheService;
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger<LicenseCacheService> _logger;
    private readonly IEntityRepository<License> _licenseRepository;

    public LicenseCacheService(
        IRedisCacheService cacheService,
        IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
        ILogger<LicenseCacheService> logger,
        IEntityRepository<License> licenseRepository
        )
    {
        _redisCacheService = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _logger = logger;
        _licenseRepository = licenseRepository;
    }

    /// <summary>
    /// On a miss the repository query is scoped by tenantCode and filtered by type. A license that
    /// is not found stays uncached, so every later call for that pair queries the database again.
    /// </summary>
    public async Task<License?> GetLicenseFromCache(string tenantCode, LicenseType licenseType)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code cannot be null.");
        }

        var cacheKey = GetCacheKey(tenantCode, licenseType);
        var license = await _redisCacheService.TryGetWithKeyAsync<License?>(cacheKey).ConfigureAwait(false);
        if (license == null)
        {
            _logger.LogDebug("License for tenant '{TenantCode}' with type '{LicenseType}' not found in cache, fetching from DB", tenantCode, licenseType);
            license = await _licenseRepository.GetFirstOrDefaultAsync(tenantCode, li => li.LicenseType == licenseType).ConfigureAwait(false);

            // Cache the fetched license
            if (license != null)
            {
                // SetLicenseInCache keys by the license's own LicenseType, which equals
                // licenseType here because the query filtered on it.
                await SetLicenseInCache(tenantCode, license).ConfigureAwait(false);
            }
        }

        return license;
    }
    
    public async Task<bool> SetLicenseInCache(string tenantCode, License license)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code cannot be null.");
        }
        
        if (license == null)
        {
            throw new ArgumentNullException(nameof(license), "License object cannot be null.");
        }

        // The type is part of the key, so a license without one cannot be stored; this returns
        // false instead of throwing.
        if (!license.LicenseType.HasValue)
        {
            _logger.LogWarning("Cannot cache license without LicenseType for tenant '{TenantCode}'", tenantCode);
            return false;
        }

        var cacheKey = GetCacheKey(tenantCode, license.LicenseType.Value);
        var ttl = GetLicenseDataTimeToLive();
        
        return await _redisCacheService.CacheWithKeyAsync(cacheKey, license, ttl).ConfigureAwait(false);
    }

    public async Task<bool> RemoveLicenseFromCache(string tenantCode, LicenseType licenseType)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant code cannot be null.");
        }

        var cacheKey = GetCacheKey(tenantCode, licenseType);
        return await _redisCacheService.CacheEvictWithKeyAsync<License>(cacheKey).ConfigureAwait(false);
    }

    /// <summary>
    /// Tenant "acme" gives "acme.License:" followed by the license type's enum name.
    /// </summary>
    private static string GetCacheKey(string tenantCode, LicenseType licenseType)
    {
        return $"{tenantCode}.{nameof(License)}:{licenseType}";
    }

    /// <summary>
    /// Reads the "License" entry of DurationInMinutes. A configured 15 gives 15 minutes, and a
    /// missing entry or null value gives 60, so this never returns null despite its nullable type.
    /// </summary>
    private TimeSpan? GetLicenseDataTimeToLive()
    {
        if (_redisTtlConfig.DurationInMinutes.TryGetValue(nameof(License), out var minutes) && minutes.HasValue)
        {
            return TimeSpan.FromMinutes(minutes.Value);
        }

        return TimeSpan.FromMinutes(60);
    }
}
