/*
 * Declares tenant-scoped caching of PromptCache contexts, looked up by call record ID, and of
 * embeddings.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Cache service for managing prompt caching.
/// </summary>
public interface IPromptCacheService
{
    Task<PromptCache?> GetContext(string tenantCode, string callRecordId);
    Task<bool> SetContext(string tenantCode, PromptCache cacheObj, TimeSpan ttl);
    Task<bool> RemoveContext(string tenantCode, string callRecordId);
    /// <summary>
    /// Although a read, it takes a TTL, and its nullable array return means callers handle null.
    /// </summary>
    Task<Embeddings[]?> GetAllEmbeddingsFromCache(string tenantCode, TimeSpan ttl);
}
