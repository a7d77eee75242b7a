/*
 * Stores per-call PromptCache context in Redis under "{tenant}.PromptCache:{callRecordId}". Also
 * loads a tenant's Embeddings from Redis, falling back to the repository. SetContext, GetContext
 * and RemoveContext each build that key inline, so a format change must be made in all three.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class PromptCacheService : IPromptCacheService
{
    private readonly IEntityRepository<Embeddings> _embeddingsRepository;
    private readonly IRedisCacheService _redisCacheService;
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger _logger;

    public PromptCacheService(IEntityRepository<Embeddings> embeddingsRepository,
        IRedisCacheService cacheService,
        IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
        ILogger<PromptCacheService> logger)

    {
        _embeddingsRepository = embeddingsRepository;
        _redisCacheService = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _logger = logger;
    }

    /// <summary>
    /// The caller supplies the expiry, and the call record id comes from the object, so two objects
    /// with the same id share one key.
    /// </summary>
    public async Task<bool> SetContext(string tenantCode, PromptCache cacheObj, TimeSpan ttl)
    {
        var cachekey = $"{tenantCode}.{nameof(PromptCache)}:{cacheObj.CallRecordId}";
        return await _redisCacheService.CacheWithKeyAsync(cachekey, cacheObj, ttl).ConfigureAwait(false);
    }

    /// <summary>
    /// The ttl is used only when nothing is cached and the database set is written back; a
    /// non-empty cache result is returned as is.
    /// </summary>
    public async Task<Embeddings[]> GetAllEmbeddingsFromCache(string tenantCode, TimeSpan ttl)
    {
        var prefix = tenantCode + "." + nameof(Embeddings) + ":";
        var cacheList = await _redisCacheService.GetAllItemsByPrefixAsync<Embeddings>(prefix).ConfigureAwait(false);
        // A tenant with no cached embeddings reloads the full set from the database; an empty
        // database result caches nothing and is fetched again on the next call.
        if (cacheList == null || !cacheList.Any())
        {
            _logger.LogInformation($"Embeddings not found in cache. {tenantCode}");
            var embeddings = await _embeddingsRepository.GetAllForTenantCodeAsync(tenantCode).ConfigureAwait(false);
            // All embeddings loaded from the database are written in one call with the caller's
            // ttl.
            await _redisCacheService.CacheAsync(embeddings, ttl, true).ConfigureAwait(false);
            return embeddings;
        }
        _logger.LogInformation($"Embeddings caching done");
        return cacheList.ToArray();
    }

    public async Task<bool> RemoveContext(string tenantCode, string callRecordId)
    {
        var cachekey = $"{tenantCode}.{nameof(PromptCache)}:{callRecordId}";
        return await _redisCacheService.CacheEvictWithKeyAsync<PromptCache>(cachekey).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike SetContext and RemoveContext, this rejects a null or empty tenant code or call record
    /// id. It reads only Redis, with no database fallback.
    /// </summary>
    public async Task<PromptCache?> GetContext(string tenantCode, string callRecordId)
    {
        if (string.IsNullOrEmpty(tenantCode) || string.IsNullOrEmpty(callRecordId))
        {
            throw new ArgumentNullException("tenantcode or callrecordid can not be empty");
        }

        var cachekey = $"{tenantCode}.{nameof(PromptCache)}:{callRecordId}";
        return await _redisCacheService.TryGetWithKeyAsync<PromptCache>(cachekey).ConfigureAwait(false);
    }
}
