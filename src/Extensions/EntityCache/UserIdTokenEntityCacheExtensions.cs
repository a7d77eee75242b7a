using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;
using CYVITIX.Service.Datastore.Postgres.Models.Guardian;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.EntityCache
{
    /// <summary>
    /// Entity-cache helpers that store, read and evict UserIdToken records under a tenant code.
    /// </summary>
    public static class UserIdTokenEntityCacheExtensions
    {
        /// <summary>
        /// Attempts to get a User's Id Token from cache. Returns null if not valid
        /// </summary>
        /// <param name="entityCache"></param>
        /// <param name="tenantCode"></param>
        /// <param name="idToken"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static async Task<UserIdToken> GetUserIdTokenAsync(this IEntityCache entityCache,
                                                         string tenantCode,
                                                         string idToken,
                                                         ILogger logger)
        {
            logger.LogInformation("Caching User Id Token for tenant code '" + tenantCode + "'");

            // The id token string is the item key inside the tenant; a miss returns null.
            return await entityCache.TryGetAsync<UserIdToken>(tenantCode, idToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes a User's Id Token from Cache
        /// </summary>
        /// <param name="entityCache"></param>
        /// <param name="tenantCode"></param>
        /// <param name="idToken"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static async Task<bool> RemoveUserIdTokenAsync(this  IEntityCache entityCache,
                                                     string tenantCode,
                                                     string idToken,
                                                     ILogger logger)
        {
            logger.LogInformation($"Removing User Id Token from cache for tenant code '{tenantCode}'");

            // Eviction uses the id token as the key, so it must be the same value the token was
            // cached under.
            return await entityCache.CacheEvictAsync<UserIdToken>(tenantCode, idToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Caches a user's id token
        /// </summary>
        /// <param name="entityCache"></param>
        /// <param name="tenantCode"></param>
        /// <param name="userToken"></param>
        /// <param name="logger"></param>
        /// <returns></returns>
        public static async Task<bool> CacheUserIdTokenAsync(this IEntityCache entityCache,
                                                    string tenantCode,
                                                    UserIdToken userToken,
                                                   TimeSpan? timeToLiveInMinutes,
                                                    ILogger logger)
        {
            logger.LogInformation("Caching user Id token for user with Id '" + userToken.UserId + "'");

            // The token's Id (the id token) is the item key, the same one reads and evictions use.
            return await entityCache.CacheAsync(tenantCode, userToken, userToken.Id,timeToLiveInMinutes).ConfigureAwait(false);
        }
    }
}
