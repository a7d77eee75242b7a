using Microsoft.Extensions.Logging;
using StackExchange.Redis;
using StackExchange.Redis.Extensions.Core.Abstractions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache
{
    /// <summary>
    /// Redis cache for tenant-owned entities whose keys are built here as "TenantCode.TypeName:Id"
    /// per entity, or "TypeName:TenantCode" for one entry per tenant and type. Both shapes must
    /// stay in step with the evict and get methods below, which rebuild them inline.
    /// It is also the IRedisCacheService the other caches take.
    /// </summary>
    public class CategoryCache : ICategoryCache, IRedisCacheService
    {
        private readonly ILogger<CategoryCache> _logger;
        private readonly IRedisDatabase _redisDatabase;

        public CategoryCache(ILogger<CategoryCache> logger, IRedisDatabase redisDatabase)
        {
            _logger = logger;
            _redisDatabase = redisDatabase;
        }

        /// <summary>Build the cache key based on whether the entity's ID should be included.</summary>
        /// <typeparam name="T">An implementation of <see cref="IEntity" />.</typeparam>
        /// <param name="entity">An instance of <see cref="IEntity" />.</param>
        /// <param name="includeIdInKey">Whether to include the entity's ID in the cache key.</param>
        /// <returns>The built cache key.</returns>
        public static string BuildKey<T>(T entity, bool includeIdInKey) where T : Entity, IEntity
        {
            // With the id, entity of type Foo in tenant "acme" with Id "42" gives "acme.Foo:42";
            // without it, "Foo:acme". The tenant moves to the end in the second shape, so a prefix
            // search on "acme.Foo" never matches it.
            if (includeIdInKey)
                return $"{entity.TenantCode}.{typeof(T).Name}:{entity.Id}";
            // typeof(T) is the static type argument, so a derived entity passed as its base type
            // is keyed under the base type name.
            return typeof(T).Name + ":" + entity.TenantCode;
        }

        /// <summary>
        ///     Caches the specified entity asynchronously.
        /// </summary>
        /// <param name="entity">The entity to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entity.</param>
        /// <param name="includeIdInKey">Whether to include the entity's ID in the cache key.</param>
        public Task<bool> CacheAsync<T>(T entity, TimeSpan? timeToLive = null, bool includeIdInKey = true) where T : Entity, IEntity
        {
            // Without a TTL the entry has no expiry and stays until evicted or overwritten; an
            // existing key is replaced.
            var cacheKey = BuildKey(entity, includeIdInKey);
            
            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(cacheKey, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(cacheKey, entity);
        }

        /// <summary>
        ///     Caches the specified entities asynchronously.
        /// </summary>
        /// <param name="entities">The entities to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entities.</param>
        /// <param name="includeIdInKey">Whether to include the entity's ID in the cache key.</param>
        public Task<bool> CacheAsync<T>(IEnumerable<T> entities, TimeSpan? timeToLive = null, bool includeIdInKey = true) where T : Entity, IEntity
        {
            // The whole sequence is enumerated once into an array so the keys that are logged are
            // the same ones written. Duplicate keys in one batch leave whichever entry the store
            // applies last.
            var input = entities.Select(entity => new Tuple<string, T>(BuildKey(entity, includeIdInKey), entity)).ToArray();
            
            // An empty sequence logs an empty key list and writes nothing: AddAllAsync with a TTL
            // throws on no items.
            _logger.LogInformation("Cache CacheAsync With Keys: {key}", string.Join(",", input.Select(it => it.Item1)));

            if (input.Length == 0)
                return Task.FromResult(false);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAllAsync(input, timeToLive.Value);

            return _redisDatabase.AddAllAsync(input);
        }
        
        /// <summary>
        ///     Caches the specified entity asynchronously with a key that's managed by the caller.
        /// </summary>
        /// <param name="cacheKey">This is the key used to cache and access the entity.</param>
        /// <param name="entity">The entity to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entity.</param>
        public Task<bool> CacheWithKeyAsync<T>(string cacheKey, T entity, TimeSpan? timeToLive = null)
        {
            // The key is used exactly as given, with no tenant or type part added, so reads and
            // evictions must pass the same string.
            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(cacheKey, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(cacheKey, entity);
        }


        /// <summary>
        ///     Evicts an entity from the cache.
        /// </summary>
        public Task<bool> CacheEvictAsync<T>(string tenantCode, string id) where T : Entity, IEntity
        {
            // Must match the id-included shape of BuildKey, otherwise the entry is not found and
            // nothing is removed.
            var key = $"{tenantCode}.{typeof(T).Name}:{id}";
            
            _logger.LogInformation("Cache Evict With Key: {key}", key);
            
            return _redisDatabase.RemoveAsync(key);
        }

        /// <summary>
        ///     Evicts an entity from the cache.
        /// </summary>
        public Task<bool> CacheEvictAsync<T>(string tenantCode) where T : Entity, IEntity
        {
            // Must match the shape BuildKey builds when includeIdInKey is false.
            var key = typeof(T).Name + ":" + tenantCode;
            
            _logger.LogInformation("Cache Evict With Key: {key}", key);
            
            return _redisDatabase.RemoveAsync(key);
        }

        /// <summary>
        ///     Evicts an entity from the cache.
        /// </summary>
        public Task<bool> CacheEvictWithKeyAsync<T>(string cacheKey)
        {
            _logger.LogInformation("Cache Evict With Key: {key}", cacheKey);
            
            return _redisDatabase.RemoveAsync(cacheKey);
        }

        /// <summary>
        ///     This is generally used as a base to do custom filtering on.
        /// </summary>
        public async Task<List<T>> GetAllItemsAsync<T>() where T : Entity, IEntity
        {
            // This prefix is the type name with its separator, so it matches "Foo:acme" per-tenant
            // entries of every tenant, but not other types such as "FooBar:…". Keys of the
            // "acme.Foo:42" shape start with the tenant and are not matched.
            var prefix = (typeof(T).Name ?? "") + ":";

            return await GetAllItemsByPrefixAsync<T>(prefix).ConfigureAwait(false);
        }

        /// <summary>
        ///     This is generally used as a base to do custom filtering on.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public async Task<List<T>> GetAllItemsAsync<T>(string tenantCode) where T : Entity, IEntity
        {
            // Matches "acme.Foo:…" per-entity keys; the ':' separator keeps out types whose name
            // starts with Foo, e.g. "acme.FooBar:…".
            var prefix = tenantCode + "." + typeof(T).Name + ":";
            
            return await GetAllItemsByPrefixAsync<T>(prefix).ConfigureAwait(false);
        }

        /// <summary>
        ///     This is generally used as a base to do custom filtering on.
        /// </summary>
        /// <param name="prefix">Used to build key to search in redis. Ex:  TenantCode.EntityName</param>
        public async Task<List<T>> GetAllItemsByPrefixAsync<T>(string prefix)
        {
            // SearchKeysAsync scans for the wildcard pattern, so the cost grows with the number of
            // keys in the database, not with the number of matches.
            var keys = (await _redisDatabase.SearchKeysAsync(prefix + "*").ConfigureAwait(false))?.ToList();

            _logger.LogInformation("GetAllItemsByPrefixAsync With Keys: {key}", string.Join(",", keys ?? new List<string>()));
            
            // GetAllAsync is skipped for an empty key list; both that and a null result give an
            // empty list rather than null.
            if (keys != null && keys.Any())
            {
                // Values come back null for keys that expired or were removed between the search
                // and the read; they are dropped here.
                var results = await _redisDatabase.GetAllAsync<T>(keys.ToHashSet()).ConfigureAwait(false);
                
                if (results != null)
                    return results.Values.Where(s => s != null).Cast<T>().ToList();
            }

            return new List<T>();
        }

        /// <summary>
        ///     Attempt to get the first item under a key prefix that satisfies a predicate.
        /// </summary>
        /// <param name="keyPrefix">Used to build key to search in redis. Ex:  Client:</param>
        /// <param name="predicate">The predicate to filter on.</param>
        public async Task<T?> TryGetWithKeyPrefixAsync<T>(string keyPrefix, Func<T, bool> predicate) where T : Entity, IEntity
        {
            var allItems = await GetAllItemsByPrefixAsync<T>(keyPrefix).ConfigureAwait(false);

            return allItems.FirstOrDefault(predicate);
        }

        /// <summary>
        ///     Attempt to get the entities cached under the given keys; keys with no value are left out.
        /// </summary>
        /// <param name="keys">The keys managed by the caller.</param>
        public async Task<List<T>> TryGetWithKeysAsync<T>(List<string> keys)
        {
            _logger.LogInformation("Cache TryGetWithKeysAsync With Keys: {key}", string.Join(",", keys));

            if (keys.Count == 0)
                return new List<T>();

            var results = await _redisDatabase.GetAllAsync<T>(keys.ToHashSet()).ConfigureAwait(false);

            return results.Values.Where(s => s != null).Cast<T>().ToList();
        }
        
        /// <summary>
        ///     Attempt to get all items that satisfy a predicate.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        /// <param name="predicate">The predicate to filter on.</param>
        public async Task<List<T>> GetItemsAsync<T>(string tenantCode, Func<T, bool> predicate) where T : Entity, IEntity
        {
            var prefix = tenantCode + "." + typeof(T).Name + ":";
            
            var allItems = await GetAllItemsByPrefixAsync<T>(prefix).ConfigureAwait(false);

            // A null predicate returns an empty list rather than every item.
            if (predicate != null && allItems.Count > 0)
            {
                var results = allItems.Where(predicate);
                
                if (results != null)
                    return results.ToList();
            }

            return new List<T>();
        }
        
        /// <summary>
        ///     Attempt to get an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<T?> TryGetAsync<T>(string tenantCode, string id) where T : Entity, IEntity
        {
            // Must match the id-included shape of BuildKey. A missing key yields null.
            var key = $"{tenantCode}.{typeof(T).Name}:{id}";

            _logger.LogInformation("Cache TryGetAsync document with Key: {key}. ", key);

            return _redisDatabase.GetAsync<T>(key);
        }

        /// <summary>
        ///     Attempt to get an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<T?> TryGetAsync<T>(string tenantCode) where T : Entity, IEntity
        {
            // Reads the single per-tenant entry stored with includeIdInKey false.
            var key = typeof(T).Name + ":" + tenantCode;

            _logger.LogInformation("Cache TryGetAsync document with Key: {key}. ", key);

            return _redisDatabase.GetAsync<T>(key);
        }
        
        /// <summary>
        ///     Attempt to get an entity from the cache using a key that is managed by the caller.
        /// </summary>
        /// <param name="cacheKey">This is the key used to cache and access the entity.</param>
        public Task<T?> TryGetWithKeyAsync<T>(string cacheKey)
        {
            _logger.LogInformation("Cache GetWithKey TryGetWithKeyAsync with Key: {key}. ", cacheKey);

            return _redisDatabase.GetAsync<T>(cacheKey);
        }
    }
}
