using Microsoft.Extensions.Logging;
using StackExchange.Redis;
using StackExchange.Redis.Extensions.Core.Abstractions;
using CYVITIX.Service.Base.Services.Redis;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache
{
    /// <summary>
    /// Same cache as CategoryCache, but the key is built by RedisHelper.BuildKey from tenant, type
    /// name and an optional id. Entries written here are only found by readers that use the same
    /// helper.
    /// </summary>
    public class EntityCache : IEntityCache
    {
        private readonly ILogger<EntityCache> _logger;
        private readonly IRedisDatabase _redisDatabase;

        public EntityCache(ILogger<EntityCache> logger, IRedisDatabase redisDatabase)
        {
            _logger = logger;
            _redisDatabase = redisDatabase;
        }

        /// <summary>
        ///     Caches the specified entity asynchronously.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        /// <param name="entity">The entity to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entity.</param>
        /// <param name="includeIdInKey">Whether to include the entity's ID in the cache key.</param>
        public Task<bool> CacheAsync<T>(string tenantCode, T entity, TimeSpan? timeToLive = null,
            bool includeIdInKey = true) where T : Entity, IEntity
        {
            var type = typeof(T).Name;
            string key;
            
            // Without the id, every entity of this type for the tenant shares one key, so each
            // write replaces the last.
            if (includeIdInKey)
                key = RedisHelper.BuildKey(tenantCode, type, entity.Id);
            else
                key = RedisHelper.BuildKey(tenantCode, type);

            // The whole entity is passed as a log argument, so its contents reach the log output.
            _logger.LogInformation(
                "Cache entity with ID '{id}' of type '{type} 'for tenant '{tenantCode}'. Key: {key}. CacheObject: {cacheObject}",
                entity.Id, type, tenantCode, key, entity);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(key, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(key, entity);
        }

        /// <summary>
        ///     Caches the specified entity asynchronously.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        /// <param name="entity">The entity to cache</param>
        /// <param name="keyPicker">Picks a value from the Entity to be used as a key</param>
        /// <param name="timeToLive">The TTL for the cached entity.</param>
        public Task<bool> CacheAsync<T>(string tenantCode, T entity, Func<T, string> keyPicker,
            TimeSpan? timeToLive = null) where T : Entity, IEntity
        {
            var type = typeof(T).Name;
            // A null keyPicker, or a picker that returns null, falls back to the entity's Id, so
            // the key then matches the id-based overload.
            var keyPickerValue = keyPicker?.Invoke(entity) ?? entity.Id;
            var key = RedisHelper.BuildKey(tenantCode, type, keyPickerValue);

            _logger.LogInformation(
                "Cache document with ID '{id}' of type '{type}' for tenant '{tenantCode}'. Key: {key}. CacheObject: {cacheObject}",
                entity.Id, type, tenantCode, key, entity);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(key, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(key, entity);
        }

        /// <summary>
        /// Works for any reference type, not only entities. The caller supplies the key suffix,
        /// which is also logged in place of an id.
        /// </summary>
        public Task<bool> CacheAsync<T>(string tenantCode, T entity, string keyPickerValue,
            TimeSpan? timeToLive = null) where T : class
        {
            var type = typeof(T).Name;
            var key = RedisHelper.BuildKey(tenantCode, type, keyPickerValue);

            _logger.LogInformation(
                "Cache document with ID '{id}' of type '{type}' for tenant '{tenantCode}'. Key: {key}. CacheObject: {cacheObject}",
                keyPickerValue, type, tenantCode, key, entity);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(key, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(key, entity);
        }


        /// <summary>
        ///     Caches the specified entities asynchronously.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        /// <param name="entities">The entities to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entities.</param>
        public Task<bool> CacheAsync<T>(string tenantCode, IEnumerable<T> entities, TimeSpan? timeToLive = null)
            where T : Entity, IEntity
        {
            var type = typeof(T).Name;
            // Keys are always per-entity here; entities with the same Id in one batch map to the
            // same key.
            var input = entities.Select(entity => new Tuple<string, T>(RedisHelper.BuildKey(tenantCode, type, entity.Id),
                entity)).ToArray();
            // Writes one log line per entity, so a large batch produces a matching volume of logs.
            foreach (var item in input)
                _logger.LogInformation("Cache entity of type '{type}' for tenant '{tenantCode}'. Key: {key}", type,
                    tenantCode, item.Item1);

            // An empty list writes nothing: AddAllAsync with a TTL throws on no items.
            if (input.Length == 0)
                return Task.FromResult(false);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAllAsync(input, timeToLive.Value);

            return _redisDatabase.AddAllAsync(input);
        }

        /// <summary>
        ///     Attempt to get an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<T?> TryGetAsync<T>(string tenantCode, string id)
        {
            // The key is built the same way as in the id-based CacheAsync overloads. A missing or
            // expired entry yields default rather than throwing.
            var type = typeof(T).Name;
            var key = RedisHelper.BuildKey(tenantCode, type, id);

            return _redisDatabase.GetAsync<T>(key);
        }

        /// <summary>
        ///     Attempt to get an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<T?> TryGetAsync<T>(string tenantCode)
        {
            var type = typeof(T).Name;
            // Reads the single per-tenant entry written with includeIdInKey false.
            var key = RedisHelper.BuildKey(tenantCode, type);

            return _redisDatabase.GetAsync<T>(key);
        }

        /// <summary>
        ///     Evicts an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<bool> CacheEvictAsync<T>(string tenantCode, string id)
        {
            var type = typeof(T).Name;
            // The id must be the same string used when caching, including a value from keyPicker
            // or keyPickerValue, or nothing is removed.
            var key = RedisHelper.BuildKey(tenantCode, type, id);

            _logger.LogInformation(
                "Evicting entity with ID '{id}' of type '{type}' for tenant '{tenantCode}'. Key: {key}", id, type,
                tenantCode, key);

            return _redisDatabase.RemoveAsync(key);
        }

        /// <summary>
        ///     Evicts an entity from the cache.
        /// </summary>
        /// <param name="tenantCode">The Tenant that refers to the data owner.</param>
        public Task<bool> CacheEvictAsync<T>(string tenantCode)
        {
            var type = typeof(T).Name;
            var key = RedisHelper.BuildKey(tenantCode, type);

            _logger.LogInformation("Evicting entity of type '{type}' for tenant '{tenantCode}'. Key: {key}", type,
                tenantCode, key);

            return _redisDatabase.RemoveAsync(key);
        }
        
        /// <summary>
        ///     Caches the specified entity asynchronously with a key that's managed by the caller.
        /// </summary>
        /// <param name="cacheKey">This is the key used to cache and access the entity.</param>
        /// <param name="entity">The entity to cache.</param>
        /// <param name="timeToLive">The TTL for the cached entity.</param>
        public Task<bool> CacheWithKeyAsync<T>(string cacheKey, T entity, TimeSpan? timeToLive = null)
        {
            // The caller's key is used unchanged; the type name only appears in the log.
            var type = typeof(T).Name;

            _logger.LogInformation(
                "Cache document with type '{type}'  Key: {key}. CacheObject: {cacheObject}",
                type, cacheKey, entity);

            if (timeToLive.HasValue)
                return _redisDatabase.AddAsync(cacheKey, entity, timeToLive.Value);

            return _redisDatabase.AddAsync(cacheKey, entity);
        }

        /// <summary>
        ///     Attempt to get an entity from the cache using a key that is managed by the caller.
        /// </summary>
        /// <param name="cacheKey">This is the key used to cache and access the entity.</param>
        public Task<T?> TryGetWithKeyAsync<T>(string cacheKey)
        {
            _logger.LogInformation("Cache GetWithKey document with Key: {key}. ", cacheKey);

            return _redisDatabase.GetAsync<T>(cacheKey);
        }
        
        /// <summary>
        ///     Evicts an entity from the cache using a key that is managed by the caller.
        /// </summary>
        public Task<bool> CacheEvictWithKeyAsync<T>(string cacheKey)
        {
            _logger.LogInformation("Cache Evict With Key: {key}", cacheKey);
            
            return _redisDatabase.RemoveAsync(cacheKey);
        }
        
    }
}
