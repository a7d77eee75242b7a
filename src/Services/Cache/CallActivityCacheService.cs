/*
 * Stores and reads the list of activity messages for one call in Redis through IRedisCacheService,
 * keyed by tenant code and call id. Get, Set and Remove all build their key with GetCacheKey, so
 * an entry written by Set is seen by the other two only when they are given the same tenant code
 * and call id. Each public method catches every exception, logs it and returns null or false
 * instead of throwing, so a cache outage looks to callers like a miss or a failed write. Set gives
 * entries a 30-minute lifetime unless the caller passes its own.
 */
#region

using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

#endregion

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
///     Implementation of CallActivityCacheService for CallActivityMessages caching operations.
///     Delegates to RedisCacheService for Redis operations.
/// </summary>
public class CallActivityCacheService : ICallActivityCacheService
{
    #region Constants

    /// <summary>
    /// Applied only when the caller passes a null ttl; for example,
    /// SetCallActivityMessagesAsync(tenant, call, list) keeps the entry for 30 minutes.
    /// </summary>
    private static readonly TimeSpan DefaultTtl = TimeSpan.FromMinutes(30);

    #endregion

    #region Private Fields

    private readonly ILogger<CallActivityCacheService> _logger;
    private readonly IRedisCacheService _redisCacheService;

    #endregion

    #region Constructor

    /// <summary>
    ///     Initializes a new instance of CallActivityCacheService.
    /// </summary>
    public CallActivityCacheService(
        ILogger<CallActivityCacheService> logger,
        IRedisCacheService redisCacheService)
    {
        _logger = logger;
        _redisCacheService = redisCacheService;
    }

    #endregion

    #region Public Methods

    public async Task<List<CallActivityMessage>?> GetCallActivityMessagesAsync(
        string tenantCode,
        string callId)
    {
        try
        {
            var key = GetCacheKey(tenantCode, callId);
            var result = await _redisCacheService.TryGetWithKeyAsync<List<CallActivityMessage>>(key)
                .ConfigureAwait(false);

            // A null result is logged as a miss; a cached empty list is not null, so it counts as
            // a hit with MessageCount 0 and is returned as is.
            if (result != null)
                _logger.LogDebug(
                    "[CallActivityCacheService] Cache HIT - TenantCode: {TenantCode}, CallId: {CallId}, MessageCount: {Count}",
                    tenantCode, callId, result.Count);
            else
                _logger.LogDebug(
                    "[CallActivityCacheService] Cache MISS - TenantCode: {TenantCode}, CallId: {CallId}",
                    tenantCode, callId);

            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "[CallActivityCacheService] Failed to get CallActivityMessages from cache - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode, callId);
            // Return null on error - cache is optional, service should fall back to database
            return null;
        }
    }

    public async Task<bool> SetCallActivityMessagesAsync(
        string tenantCode,
        string callId,
        List<CallActivityMessage> messages,
        TimeSpan? ttl = null)
    {
        try
        {
            var key = GetCacheKey(tenantCode, callId);
            // Any explicit ttl wins over the default, including a very short one.
            var effectiveTtl = ttl ?? DefaultTtl;
            var result = await _redisCacheService.CacheWithKeyAsync(key, messages, effectiveTtl)
                .ConfigureAwait(false);

            _logger.LogDebug(
                "[CallActivityCacheService] Cached CallActivityMessages - TenantCode: {TenantCode}, CallId: {CallId}, MessageCount: {Count}, TTL: {TTL}",
                tenantCode, callId, messages.Count, effectiveTtl);

            // Passes on the Redis service's own success flag.
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "[CallActivityCacheService] Failed to cache CallActivityMessages - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode, callId);
            // False here covers an exception, so the caller cannot tell it apart from a write the
            // Redis service reported as failed.
            return false;
        }
    }

    public async Task<bool> RemoveCallActivityMessagesAsync(string tenantCode, string callId)
    {
        try
        {
            var key = GetCacheKey(tenantCode, callId);
            // The list type is passed as the generic argument to match the type used by Get and
            // Set for the same key.
            var result = await _redisCacheService.CacheEvictWithKeyAsync<List<CallActivityMessage>>(key)
                .ConfigureAwait(false);

            _logger.LogDebug(
                "[CallActivityCacheService] Removed CallActivityMessages from cache - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode, callId);

            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "[CallActivityCacheService] Failed to remove CallActivityMessages from cache - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode, callId);
            return false;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    ///     Generates the cache key with suffix.
    ///     Format: "{TenantCode}.CallActivityMessages:{CallId}"
    /// </summary>
    private static string GetCacheKey(string tenantCode, string callId)
    {
        // For tenant "T1" and call "abc" this yields "T1.CallActivityMessages:abc"; changing the
        // format orphans entries already stored under the old keys.
        return $"{tenantCode}.CallActivityMessages:{callId}";
    }

    #endregion
}
