/*
 * Caches User records in Redis through IRedisCacheServiceV2, one entry per user, keyed by tenant
 * code, the User type name and user id, with IEntityRepository<User> as the database fallback.
 * GetUserFromCache checks the cache first and, on a miss, loads from the database and fills the
 * cache through the add-only SetUserInCache. UpdateUserInCache overwrites an entry by removing it
 * and setting it again. Every write uses one lifetime: the RedisTimeToLiveConfiguration entry
 * named after the User type, or seven days. A tenant's full user list is cached under its own key,
 * which the per-user methods never touch.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Datastore.Postgres.Helpers;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache
{
    public class UserRedisCacheService : IUserRedisCacheService
    {
        private readonly IRedisCacheServiceV2 _cacheService;
        private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
        private readonly ILogger _logger;
        private readonly IEntityRepository<User> _userDbOperations;

        public UserRedisCacheService(IRedisCacheServiceV2 cacheService,
                                     IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
                                     IEntityRepository<User> userDbOperations,
                                     ILogger<UserRedisCacheService> logger)
        {
            _cacheService = cacheService;
            // The options value is read once here, so later changes to the bound configuration
            // don't reach this instance.
            _redisTtlConfig = redisTtlConfig.Value;
            _userDbOperations = userDbOperations;
            _logger = logger;
        }

        /// <summary>
        /// First attempt to fetch the user info from cache and then, if nothing is found, try to fetch from DB.
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<User> GetUserFromCache(string tenantCode, string userId)
        {
            // Both null and empty strings are rejected; the error is logged before the
            // ArgumentNullException is thrown, and the same pair of checks opens each per-user
            // method.
            if (string.IsNullOrEmpty(tenantCode))
            {
                _logger.LogError("Tenant code is required.");
                throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
            }

            if (string.IsNullOrEmpty(userId))
            {
                _logger.LogError("User Id is required.");
                // The exception's ParamName is the literal text "User Id", not a parameter name.
                throw new ArgumentNullException("User Id", "User Id cannot be null.");
            }

            // For tenant "t1" and user "42" the key is built from the parts "t1", "User", "42" in
            // that order, the same parts SetUserInCache and UpdateUserInCache use.
            string key = UserKeyGenerator(tenantCode, userId);

            _logger.LogInformation("Preparing to FETCH user from cache. Key: {key}", key);

            var user = await _cacheService.GetAsync<User>(key).ConfigureAwait(false);

            // The database lookup uses only userId; the tenant code only shapes the cache key. A
            // user missing from the database is not cached.
            if (user == null)
            {
                _logger.LogInformation("User for '{tenantCode}' with Id '{userId}' not found in cache. Key: {key}", tenantCode, userId, key);

                // attempt to fetch from db
                user = await _userDbOperations.GetAsync(userId).ConfigureAwait(false);
                // A user missing from the database too is not cached; null is returned.
                if (user != null)
                    await SetUserInCache(tenantCode, user).ConfigureAwait(false);
            }

            // Whichever source found the user, or null when neither did.
            return user;
        }

        /// <summary>
        /// Remove the user from cache
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<bool> RemoveUserFromCache(string tenantCode, string userId)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                _logger.LogError("Tenant code is required.");
                throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
            }

            if (string.IsNullOrEmpty(userId))
            {
                _logger.LogError("User Id is required.");
                throw new ArgumentNullException("User Id", "User Id cannot be null.");
            }

            string key = UserKeyGenerator(tenantCode, userId);

            _logger.LogInformation("Preparing to REMOVE user from cache for '{tenantCode}' with Id '{userId}'. Key: {key}",
                                   tenantCode,
                                   userId,
                                   key);

            // The result is whatever RemoveAsync reports for the key.
            return await _cacheService.RemoveAsync<User>(key).ConfigureAwait(false);
        }

        /// <summary>
        /// Cache the user's details
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<bool> SetUserInCache(string tenantCode, User user)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                _logger.LogError("Tenant code is required.");
                throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
            }

            if (user == null)
            {
                _logger.LogError("User is required.");
                throw new ArgumentNullException(nameof(user), "User object cannot be null.");
            }

            string key = UserKeyGenerator(tenantCode, user.Id);

            _logger.LogInformation("Preparing to SET user in cache. Key: {key}", key);

            // Add-only: an existing entry keeps its old value and lifetime, so callers that must
            // overwrite use UpdateUserInCache.
            if (await _cacheService.ExistsAsync(key).ConfigureAwait(false))
            {
                // don't re-add if already present in cache.
                _logger.LogInformation("User not set in cache, key already exists in cache. Key: {key}", key);
                // False means nothing was written, not that the user is absent.
                return false;
            }

            // Each new entry gets the lifetime from GetUserDataTimeToLive.
            return await _cacheService.SetAsync(key, user, GetUserDataTimeToLive()).ConfigureAwait(false);
        }

        /// <summary>
        /// Update the user details in cache
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<bool> UpdateUserInCache(string tenantCode, User user)
        {
            if (string.IsNullOrEmpty(tenantCode))
            {
                _logger.LogError("Tenant code is required.");
                throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
            }

            if (user == null)
            {
                _logger.LogError("User is required.");
                throw new ArgumentNullException(nameof(user), "User object cannot be null.");
            }

            // Built from user.Id, so the user passed in must carry the same id used for reads.
            string key = UserKeyGenerator(tenantCode, user.Id);

            // if present, then remove first then add again
            if (await _cacheService.ExistsAsync(key).ConfigureAwait(false))
            {
                _logger.LogInformation("User with key '{key}' found in cache. Removing user from cache.", key);

                // Removing first means the following SetAsync writes the new value with a fresh
                // lifetime.
                await _cacheService.RemoveAsync<User>(key).ConfigureAwait(false);
            }

            _logger.LogInformation("Resetting or updating User in cache with key '{key}'", key);

            // Runs whether or not an entry existed, so this also adds users not yet cached.
            return await _cacheService.SetAsync(key, user, GetUserDataTimeToLive()).ConfigureAwait(false);
        }

        /// <summary>
        /// Generates a cache key using the tenant code and User id
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private string UserKeyGenerator(string tenantCode, string id)
        {
            // Part order matters: tenant code, then the type name "User", then the id.
            return CacheKeyGenerator.GetCacheKey(new[] { tenantCode, typeof(User).Name, id });
        }

        /// <summary>
        /// Gets the Time to live for User Cache
        /// </summary>
        /// <returns></returns>
        private TimeSpan? GetUserDataTimeToLive()
        {
            // The map is keyed by type name; a "User" entry of 30 gives a 30-minute lifetime.
            if (_redisTtlConfig.DurationInMinutes.ContainsKey(typeof(User).Name))
            {
                var ttl = _redisTtlConfig.DurationInMinutes[typeof(User).Name];

                return TimeSpan.FromMinutes(ttl.Value);
            }

            // With no "User" entry, the number of configured entries is logged and seven days is
            // used.
            _logger.LogInformation("DurationInMinutes count:" + _redisTtlConfig.DurationInMinutes?.Count);

            return TimeSpan.FromDays(7);
        }


        /// <summary>
        /// Get All User Details From Cache if not Found it get from the DataBase and Update to the Cache..
        /// </summary>
        /// <returns></returns>
        public async Task<User[]> GetAllTenentUsersFromCache(string tenantCode)
        {
            // The list key is built from the tenant code and "Users", separate from the per-user
            // keys, so per-user set, update and remove leave this cached array unchanged.
            var key = CacheKeyGenerator.GetCacheKey(new[] { tenantCode, "Users" });
            // A null result is treated as a miss.
            var users = await _cacheService.GetAsync<User[]>(key).ConfigureAwait(false);
            if (users == null)
            {
                _logger.LogInformation("All Users not found in cache.");

                // attempt to fetch from db
                users = await _userDbOperations.GetAsync(tenantCode, u => u.IsDeleted == false).ConfigureAwait(false);
               // The array is cached as loaded; an empty array is not null, so later calls return
               // it without the database until it expires.
               await _cacheService.SetAsync(key, users, GetUserDataTimeToLive()).ConfigureAwait(false);
            }
            // The cached array, or the one just loaded from the database.
            return users;
        }
    }
}
