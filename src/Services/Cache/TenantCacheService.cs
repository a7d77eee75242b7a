/*
 * Caches each tenant's TenantSettings in Redis keyed by tenant code, reading through to the
 * settings repository on a miss. GetTenantSetting tries the cache, loads from the database when
 * the entry is absent, and writes back any row it finds via SetTenantSettingAsync.
 * RemoveTenantSetting evicts the same key.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using System;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class TenantCacheService : ITenantCacheService
{
    private readonly IRedisCacheService _redisCacheService;
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger _logger;
    private readonly IEntityRepository<TenantSettings> _tenantDbOperations;

    public TenantCacheService(IRedisCacheService cacheService, IOptions<RedisTimeToLiveConfiguration> redisTtlConfig, ILogger<TenantCacheService> logger, IEntityRepository<TenantSettings> tenantDbOperations)
    {
        _redisCacheService = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _logger = logger;
        _tenantDbOperations = tenantDbOperations;
    }

    public async Task<TenantSettings?> GetTenantSetting(string tenantCode)
    {
        if (string.IsNullOrEmpty(tenantCode))
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        var tenantSettings = await _redisCacheService.TryGetAsync<TenantSettings>(tenantCode).ConfigureAwait(false);
        // A tenant with no settings row is never cached, so every call for it queries the database
        // and logs the warning again.
        if (tenantSettings == null)
        {
            tenantSettings = await _tenantDbOperations.GetFirstOrDefaultByTenantCodeAsync(tenantCode).ConfigureAwait(false);
            // The warning is logged on every miss, including those the database then fills.
            _logger.LogWarning("Tenant settings for \'{tenantCode}\' not found in cache", tenantCode);

            if (tenantSettings != null)
            {
                await SetTenantSettingAsync(tenantSettings).ConfigureAwait(false);
            }
        }
        return tenantSettings;
    }

    public async Task<bool> SetTenantSettingAsync(TenantSettings tenantSettings)
    {
        if (tenantSettings == null)
            throw new ArgumentNullException(nameof(tenantSettings), "Tenant settings object cannot be null.");

		// Stored without the id, under the settings' tenant code, which is the key reads and
		// evictions use.
		return await _redisCacheService.CacheAsync(tenantSettings, includeIdInKey: false).ConfigureAwait(false);
	}

	/// <summary>
	/// No tenant-code check is made here; the result is whatever CacheEvictAsync reports.
	/// </summary>
	public async Task<bool> RemoveTenantSetting(string tenantCode)
    {
        return await _redisCacheService.CacheEvictAsync<TenantSettings>(tenantCode).ConfigureAwait(false);
    }
}
