using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Defines a service for caching entities in Redis with support for tenant-specific operations, including storing,
/// retrieving, and evicting cached data.
/// </summary>
/// <remarks>Use this interface to abstract Redis caching logic for entity-based applications that require
/// tenant isolation. All cache operations are asynchronous, making this service suitable for high-throughput scenarios.
/// Implementations should ensure thread safety and handle connection management as appropriate for the deployment
/// environment. The cache key generation and expiration settings can be customized via the interface
/// methods.</remarks>
public interface IRedisCacheService
{
    /// <summary>
    /// Caches the specified entity using an auto-generated cache key based on the entity type and ID.
    /// </summary>
    /// <typeparam name="T">The type of entity to cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="entity">The entity instance to cache. Cannot be null.</param>
    /// <param name="timeToLive">The time-to-live (TTL) for the cached entity. If not specified, a default TTL is applied, typically 1 hour.</param>
    /// <param name="includeIdInKey">If true, includes the entity ID in the cache key to ensure uniqueness; otherwise, caches the entity without ID in key.</param>
    /// <returns>True if the entity is successfully cached; otherwise, false.</returns>
    Task<bool> CacheAsync<T>(T entity, TimeSpan? timeToLive = null, bool includeIdInKey = true)
        where T : Entity, IEntity;

    /// <summary>
    /// Caches the specified collection of entities using an auto-generated cache key.
    /// </summary>
    /// <remarks>The cache key is automatically generated based on the entity type. Existing cache entries for
    /// the same key will be overwritten.</remarks>
    /// <typeparam name="T">The type of entities to cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="entities">The collection of entities to cache. Cannot be empty and must not contain null values.</param>
    /// <param name="timeToLive">The time span after which the cached entities will expire. If not specified, a default expiration is used.</param>
    /// <param name="includeIdInKey">If true, includes the entity ID in the cache key; otherwise, caches the entities without ID in key.</param>
    /// <returns>True if the entities are successfully cached; otherwise, false.</returns>
    Task<bool> CacheAsync<T>(IEnumerable<T> entities, TimeSpan? timeToLive = null, bool includeIdInKey = true)
        where T : Entity, IEntity;

    /// <summary>
    /// Caches the specified entity using a custom cache key.
    /// </summary>
    /// <typeparam name="T">The type of entity to cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="cacheKey">The custom cache key to use for storing the entity. Cannot be null or empty.</param>
    /// <param name="entity">The entity to cache. Cannot be null.</param>
    /// <param name="timeToLive">The time-to-live (TTL) for the cached entity. If not specified, the cache's default TTL is used.</param>
    /// <returns>True if the entity is successfully cached; otherwise, false.</returns>
    Task<bool> CacheWithKeyAsync<T>(string cacheKey, T entity, TimeSpan? timeToLive = null);

    /// <summary>
    /// Attempts to retrieve a cached entity of a tenant by its unique identifier.
    /// </summary>
    /// <typeparam name="T">The type of entity to retrieve. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant that owns the entity.</param>
    /// <param name="id">The unique identifier of the entity to retrieve. Cannot be null or empty.</param>
    /// <returns>The cached entity if found; otherwise, null.</returns>
    Task<T?> TryGetAsync<T>(string tenantCode, string id) where T : Entity, IEntity;

    /// <summary>
    /// Asynchronously retrieves a cached entity by tenant code without using an entity ID.
    /// </summary>
    /// <remarks>Use this method when only the tenant code is available and the entity ID is not required for
    /// cache lookup. If multiple entities are cached for the same tenant code, only one may be returned. Ensure that
    /// cache entries are properly managed to avoid unintended data overlap between tenants.</remarks>
    /// <typeparam name="T">The type of entity to retrieve from the cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant whose entity is being requested. Cannot be null or empty.</param>
    /// <returns>The cached entity of type T if found; otherwise, null.</returns>
    Task<T?> TryGetAsync<T>(string tenantCode) where T : Entity, IEntity;

    /// <summary>
    /// Asynchronously retrieves a cached entity by its unique cache key.
    /// </summary>
    /// <typeparam name="T">The type of entity to retrieve from the cache.</typeparam>
    /// <param name="cacheKey">The unique key identifying the cached entity. Cannot be null or empty.</param>
    /// <returns>The cached entity of type T if found; otherwise, null.</returns>
    Task<T?> TryGetWithKeyAsync<T>(string cacheKey);

    /// <summary>
    /// Retrieves a cached entity by its key prefix and a predicate function.
    /// </summary>
    /// <typeparam name="T">The type of entity to retrieve from the cache</typeparam>
    /// <param name="keyPrefix">The key prefix to filter cache keys</param>
    /// <param name="predicate">The predicate function to filter entities</param>
    /// <returns>The first cached entity matching the prefix and predicate, or null if not found</returns>
    Task<T?> TryGetWithKeyPrefixAsync<T>(string keyPrefix, Func<T, bool> predicate)
        where T : Entity, IEntity;

    /// <summary>
    /// Tries to get multiple cached entities of type T using the provided list of cache keys.
    /// </summary>
    /// <typeparam name="T">The type of the cached entities</typeparam>
    /// <param name="keys">The list of cache keys to retrieve</param>
    /// <returns>A list of cached entities of type T, or empty list if none found</returns>
    Task<List<T>> TryGetWithKeysAsync<T>(List<string> keys);

    /// <summary>
    /// Retrieves all cached items of the specified entity type from the cache.
    /// </summary>
    /// <remarks>Use this method to obtain a snapshot of all cached entities of a specific type. The returned list may
    /// be empty if no entities are cached. This method does not guarantee that the cache contains all entities of the
    /// requested type, only those currently available in the cache.</remarks>
    /// <typeparam name="T">The type of entity to retrieve from the cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <returns>A list containing all cached entities of type T. Returns an empty list if no items are found in the cache.</returns>
    Task<List<T>> GetAllItemsAsync<T>() where T : Entity, IEntity;

    /// <summary>
    /// Asynchronously retrieves all cached items of the specified entity type for a given tenant.
    /// </summary>
    /// <remarks>The returned list contains only items cached for the specified tenant. The tenant code must match
    /// the TenantCode property of the cached items. This method does not guarantee atomicity across multiple
    /// calls.</remarks>
    /// <typeparam name="T">The type of entity to retrieve from the cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant whose cached items should be returned. Cannot be null.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains a list of cached items of type T
    /// belonging to the specified tenant.</returns>
    Task<List<T>> GetAllItemsAsync<T>(string tenantCode) where T : Entity, IEntity;

    /// <summary>
    /// Asynchronously retrieves all cached items of the specified entity type for a given tenant, filtered by a
    /// predicate.
    /// </summary>
    /// <remarks>Use this method to efficiently obtain a subset of cached entities for a specific tenant based on
    /// custom criteria defined by the predicate. The returned list contains only those entities that satisfy the
    /// predicate.</remarks>
    /// <typeparam name="T">The type of entity to retrieve from the cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant whose cached items should be returned. Cannot be null.</param>
    /// <param name="predicate">A function to filter the cached entities. Only entities for which the predicate returns true are included.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains a list of cached entities of type T
    /// for the specified tenant that match the predicate.</returns>
    Task<List<T>> GetItemsAsync<T>(string tenantCode, Func<T, bool> predicate)
        where T : Entity, IEntity;

    /// <summary>
    /// Asynchronously retrieves all cached items of the specified type whose keys begin with the given prefix.
    /// </summary>
    /// <typeparam name="T">The type of cached items to retrieve.</typeparam>
    /// <param name="cacheKey">The prefix used to filter cached item keys. Only items stored with keys beginning with this prefix are returned.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains a list of cached items of type T
    /// whose keys start with the specified prefix. The list is empty if no matching items are found.</returns>
    Task<List<T>> GetAllItemsByPrefixAsync<T>(string cacheKey);

    /// <summary>
    /// Evicts a cached entity of the specified type associated with a tenant and entity identifier.
    /// </summary>
    /// <remarks>If the specified entity does not exist in the cache, the method completes without error and
    /// returns false. This method is thread-safe and can be called concurrently.</remarks>
    /// <typeparam name="T">The type of entity to evict from the cache. Must implement IEntity and inherit from Entity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant whose entity should be evicted. Cannot be null or empty.</param>
    /// <param name="id">The unique identifier of the entity to evict. Cannot be null or empty.</param>
    /// <returns>true if the entity was successfully evicted from the cache; otherwise, false.</returns>
    Task<bool> CacheEvictAsync<T>(string tenantCode, string id) where T : Entity, IEntity;

    /// <summary>
    /// Removes all cached entities of the specified type for the given tenant from the cache.
    /// </summary>
    /// <typeparam name="T">The type of entity to evict from the cache. Must inherit from Entity and implement IEntity.</typeparam>
    /// <param name="tenantCode">The unique code identifying the tenant whose cached entities should be evicted. Cannot be null.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains true if the cache was evicted
    /// successfully; otherwise, false.</returns>
    Task<bool> CacheEvictAsync<T>(string tenantCode) where T : Entity, IEntity;

    /// <summary>
    /// Evicts a cached entity by its unique cache key.
    /// </summary>
    /// <typeparam name="T">The type of entity to evict from the cache.</typeparam>
    /// <param name="cacheKey">The unique key identifying the entity to remove. Cannot be null or empty.</param>
    /// <returns>true if the entity was successfully evicted; otherwise, false.</returns>
    Task<bool> CacheEvictWithKeyAsync<T>(string cacheKey);
}
