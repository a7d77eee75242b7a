/*
 * Caches each tenant's TenantSettings under one key shared by all tenants, built from the
 * TenantSettings type alone. Tenants are told apart by a TenantCode predicate passed to the V2
 * Redis cache on reads and deletes. Setting removes this tenant's existing item when the shared
 * key exists, then stores the new one. A read miss returns null and loads nothing from elsewhere.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using StackExchange.Redis;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class TenantSettingsRedisCacheService : ITenantSettingsRedisCacheService
{
    private readonly IRedisCacheServiceV2 _redisCacheV2;
    /// <summary>
    /// Read once at construction; it maps type names to durations in minutes.
    /// </summary>
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger _logger;

    public TenantSettingsRedisCacheService(
        IRedisCacheServiceV2 cacheService,
        IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
        ILogger<TenantSettingsRedisCacheService> logger)
    {
        _redisCacheV2 = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _logger = logger;
    }

    public async Task<TenantSettings> GetTenantSettingsByCode(string tenantCode)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        var key = TenantSettingsKeyGenerator();
        _logger.LogInformation("Preparing to FETCH tenant settings from cache. Key: {key}", key);
        // The predicate picks this tenant's item out of the shared key.
        var tenantSettingsCache = await _redisCacheV2.GetItemAsync<TenantSettings>(key, ts => ts.TenantCode == tenantCode).ConfigureAwait(false);

        if (tenantSettingsCache == null)
        {
            _logger.LogWarning("Tenant settings for '{tenantCode}' not found in cache. Key: {key}", tenantCode, key);
            return null;
        }

        _logger.LogInformation("FETCH tenant settings from cache result. Key: {key}. TenantCode found: {tenantCode}", key, tenantSettingsCache.TenantCode);
        return tenantSettingsCache;
    }

    public async Task<bool> SetTenantSettingsAsync(TenantSettings tenantSettings)
    {
        if (tenantSettings == null)
        {
            throw new ArgumentNullException(nameof(tenantSettings), "Tenant settings object cannot be null.");
        }

        var key = TenantSettingsKeyGenerator();

        _logger.LogInformation("Preparing to SET tenant settings in cache. Key: {key}", key);
        // ExistsAsync checks the shared key, so it is true once any tenant's settings are stored.
        // The delete then removes only items matching this tenant's code, leaving other tenants'
        // settings in place.
        if (await _redisCacheV2.ExistsAsync(key))
        {
            _logger.LogWarning("Replacing Tenant settings in cache, tenant {code} key already exists in cache. Key: {key}", tenantSettings.TenantCode, key);
            await _redisCacheV2.DeleteItemByIdAsync<TenantSettings>(key, ts => ts.TenantCode == tenantSettings.TenantCode).ConfigureAwait(false);
        }

        var result = await _redisCacheV2.SetItemAsync(key, tenantSettings).ConfigureAwait(false);
        _logger.LogInformation("SET tenant settings in cache result. Key: {key}. Result: {result}.", key, result);
        return result;
    }

    /// <summary>
    /// Tenant code is not validated here; returns the cache's delete result.
    /// </summary>
    public async Task<bool> RemoveTenantSettings(string tenantCode)
    {
        _logger.LogInformation("REMOVE Tenant settings from cache. TenantCode: {tenantCode}", tenantCode);
        var result = await _redisCacheV2.DeleteItemByIdAsync<TenantSettings>(TenantSettingsKeyGenerator(), ts => ts.TenantCode == tenantCode).ConfigureAwait(false);
        _logger.LogInformation("REMOVE Tenant settings from cache result. TenantCode: {tenantCode}. Result: {result}.", tenantCode, result);
        return result;
    }

    #region private methods
    /// <summary>
    /// Yields the same key for every tenant, so per-tenant separation rests on the TenantCode
    /// predicates.
    /// </summary>
    private string TenantSettingsKeyGenerator()
    {
        return _redisCacheV2.BuildKeyByTypeOnly<TenantSettings>();
    }

    private TimeSpan? GetTenantSettingsDataTimeToLive()
    {
        return TimeSpan.FromMinutes(_redisTtlConfig.DurationInMinutes[typeof(TenantSettings).Name]!.Value);
    }
    #endregion
}
