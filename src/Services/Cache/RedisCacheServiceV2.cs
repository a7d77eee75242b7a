/*
 * Wraps a Redis connection with two styles of caching: whole Redis sets addressed by keys from the
 * BuildKey helpers, and plain single-value keys. The set methods mostly read every member with
 * SetMembersAsync, filter them in memory with a caller's predicate, then remove or add members by
 * value. The read and the later writes are separate round trips, so changes made by other clients
 * in between are not seen. Apart from ExistsAsync, each method catches exceptions, logs them and
 * returns false, null or default instead of throwing.
 */
using Microsoft.Extensions.Logging;
using StackExchange.Redis;
using StackExchange.Redis.Extensions.Core.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache
{
    public class RedisCacheServiceV2 : IRedisCacheServiceV2
    {
        /// <summary>
        /// The only shared dependency; every method goes through it, and the class keeps no other
        /// state between calls.
        /// </summary>
        private readonly IRedisDatabase _redisDatabase;
        private readonly ILogger<RedisCacheServiceV2> _logger;

        public RedisCacheServiceV2(ILogger<RedisCacheServiceV2> logger,
            IRedisDatabase redisDatabase)
        {
            _logger = logger;
            _redisDatabase = redisDatabase;
        }

        /// <summary>
        /// Appends "s" to the type's short name, e.g. tenant "t1" with T = Customer gives
        /// "t1_Customers"; generic arguments and namespaces are not part of the name.
        /// </summary>
        public string BuildKeyByTenantAndType<T>(string tenantCode)
        {
            var type = typeof(T)?.Name;
            return $"{tenantCode}_{type}s";
        }

        /// <summary>
        /// Same naming without a tenant prefix, e.g. Customer gives "Customers", so it never
        /// collides with a tenant-scoped key unless a tenant code is empty.
        /// </summary>
        public string BuildKeyByTypeOnly<T>()
        {
            var type = typeof(T)?.Name;
            return $"{type}s";
        }

        /// <summary>
        /// E.g. tenant "t1", T = Customer, id "42" gives "t1_Customers_42".
        /// </summary>
        public string BuildKeyByTenantTypeAndId<T>(string tenantCode, string entityId)
        {
            var type = typeof(T)?.Name;
            return $"{tenantCode}_{type}s_{entityId}";
        }

        /// <summary>
        /// Removes every member of the set for which the predicate is true, one SetRemoveAsync call
        /// per match. Returns true only if at least one member matched. A null predicate removes
        /// nothing and returns false, and so does an exception.
        /// </summary>
        public async Task<bool> DeleteItemByIdAsync<T>(string cacheKey, Func<T, bool> predicate)
        {
            try
            {
                // The predicate is run against this in-memory snapshot, not against the live set.
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);

                bool retVal = false;
                if (predicate != null)
                {
                    _logger.LogInformation($"[SetRemove] removeItems before count : {redisData.Length}");
                    foreach (var item in redisData)
                    {
                        bool predicateStatus = predicate(item);
                        if (predicateStatus)
                        {
                            // The member is removed by its value, so it has to match the stored
                            // member after deserializing and serializing again.
                            await _redisDatabase.SetRemoveAsync<T>(cacheKey, item)
                          .ConfigureAwait(false);
                            _logger.LogInformation($"[SetRemove] removedItem : {item.GetType()} {item.ToString()}");
                            retVal = true;
                        }
                        _logger.LogInformation($"[SetRemove] removedItem predicateStatus : {predicateStatus} type:{item.GetType()} item: {item.ToString()}");
                    }
                    _logger.LogInformation($"[SetRemove] removeItems after count : {redisData.Length}");
                }
                else
                {
                    _logger.LogError("[SetRemove] predicate not found  " + cacheKey);
                }

                return retVal;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error DeleteIteamByIdAsync cacheKey " + cacheKey);
                return false;
            }
        }

        /// <summary>
        /// Returns null on failure, which callers can tell apart from a set that is empty or
        /// missing.
        /// </summary>
        public async Task<T[]> GetAllItemsAsync<T>(string cacheKey)
        {
            try
            {
                return await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error GetAllItemsAsync cacheKey " + cacheKey);
            }

            return null;
        }

        /// <summary>
        /// Returns the matching members, an empty array when none match, and null when the
        /// predicate is null or the read fails.
        /// </summary>
        public async Task<T[]> GetItemsAsync<T>(string cacheKey, Func<T, bool> predicate)
        {
            try
            {
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);

                if (predicate != null)
                {
                    return redisData.Where(predicate).ToArray();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error GetIteamsAsync cacheKey " + cacheKey);
            }

            return null;
        }

        /// <summary>
        /// Returns the first matching member in the order the set returned them, which Redis does
        /// not guarantee. It returns default(T) when nothing matches, when the predicate is null or
        /// when the read fails.
        /// </summary>
        public async Task<T> GetItemAsync<T>(string cacheKey, Func<T, bool> predicate)
        {
            try
            {
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);

                if (predicate != null)
                {
                    return redisData.Where(predicate).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error GetIteamAsync cacheKey " + cacheKey);
            }

            return default(T);
        }

        /// <summary>
        /// Clears the set by removing the members it just read, rather than deleting the key.
        /// </summary>
        public async Task<bool> RemoveAllAsync<T>(string cacheKey)
        {
            try
            {
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                   .ConfigureAwait(false);

                // An empty or missing set skips the write and still counts as success.
                if (redisData.Any())
                {
                    await _redisDatabase.SetRemoveAllAsync<T>(cacheKey, CommandFlags.None, redisData.ToArray())
                      .ConfigureAwait(false);
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error RemoveAllAsync cacheKey " + cacheKey);
                return false;
            }
        }

        /// <summary>
        /// Swaps the matching members for the given items. E.g. the set {A,B,C}, a predicate that
        /// matches B and items [B2,D] leave {A,C,B2,D} and return true. If nothing matches, the
        /// items are not added and false is returned.
        /// </summary>
        public async Task<bool> ReplaceItemsAsync<T>(string cacheKey, T[] items, Func<T, bool> predicate)
        {
            try
            {
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);

                if (predicate != null)
                {
                    var removeData = redisData.Where(predicate);

                    if (removeData.Any())
                    {
                        await _redisDatabase.SetRemoveAllAsync<T>(cacheKey, CommandFlags.None, removeData.ToArray())
                            .ConfigureAwait(false);

                        // This add runs only after a successful removal, so a failure between the
                        // two calls leaves the matched members removed and the new items missing.
                        await _redisDatabase.SetAddAllAsync<T>(cacheKey, CommandFlags.None, items)
                           .ConfigureAwait(false);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error ReplaceItemsAsync cacheKey " + cacheKey);
                return false;
            }
        }

        /// <summary>
        /// Adding a member that is already in the set leaves it unchanged but still returns true;
        /// false means only that an exception was caught.
        /// </summary>
        public async Task<bool> SetItemAsync<T>(string cacheKey, T item)
        {
            try
            {
                await _redisDatabase.SetAddAsync<T>(cacheKey, item)
                    .ConfigureAwait(false);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error SetIteamAsync cacheKey " + cacheKey);
            }

            return false;
        }

        public async Task<bool> SetItemsAsync<T>(string cacheKey, T[] items)
        {
            try
            {
                await _redisDatabase.SetAddAllAsync<T>(cacheKey, CommandFlags.None, items)
                    .ConfigureAwait(false);


                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error SetIteamsAsync cacheKey " + cacheKey);
            }

            return false;
        }

        /// <summary>
        /// Works like ReplaceItemsAsync but with a single replacement item, and it requires at
        /// least one match before adding it.
        /// </summary>
        public async Task<bool> UpdateItemAsync<T>(string cacheKey, T item, Func<T, bool> predicate)
        {
            try
            {
                var redisData = await _redisDatabase.SetMembersAsync<T>(cacheKey)
                    .ConfigureAwait(false);

                if (predicate != null)
                {
                    var removeData = redisData.Where(predicate);

                    if (removeData.Any())
                    {
                        await _redisDatabase.SetRemoveAllAsync<T>(cacheKey, CommandFlags.None, removeData.ToArray())
                            .ConfigureAwait(false);

                        // The result comes from the add itself, so it can be false even after the
                        // matches were removed.
                        return await _redisDatabase.SetAddAsync<T>(cacheKey, item)
                           .ConfigureAwait(false);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Demystify(), "Error UpdateIteamAsync cacheKey " + cacheKey);
            }

            return false;
        }

        /// <summary>
        /// No try/catch here, so connection or command errors reach the caller instead of turning
        /// into false.
        /// </summary>
        public async Task<bool> ExistsAsync(string key)
        {
            return await _redisDatabase.ExistsAsync(key)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Stores a single value under a plain key, not a set member. A TimeSpan gives the key an
        /// expiry; null stores it without one. The result comes from AddAsync, and false is also
        /// returned after a logged exception.
        /// </summary>
        public async Task<bool> SetAsync<T>(string key, T value, TimeSpan? ttl)
        {
            try
            {
                _logger.LogInformation("Attempting to SET value in cache with key '{key}'", key);

                if (ttl != null)
                {
                    return await _redisDatabase.AddAsync(key, value, ttl.Value)
                        .ConfigureAwait(false);
                }
                else
                {
                    return await _redisDatabase.AddAsync(key, value);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occured while SETTING data in Redis for type '{typeName}' and key '{key}'. Message: {exMessage}",
                    typeof(T).Name, key, ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Returns default(T) both for a missing key and for a failed read, so callers cannot tell
        /// the two apart.
        /// </summary>
        public async Task<T> GetAsync<T>(string key)
        {
            try
            {
                _logger.LogInformation("Attempting to FETCH value in cache with key '{key}'", key);

                return await _redisDatabase
                   .GetAsync<T>(key)
                   .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occured while FETCHING data in Redis for type '{typeName}' and key '{key}'. Message: {exMessage}",
                    typeof(T).Name, key, ex.Message);

                return default(T);
            }
        }

        /// <summary>
        /// Fetches several plain keys at once. Duplicate keys are merged by ToHashSet, and missing
        /// keys (null values) are dropped, so the list is not aligned with the input array and may
        /// be shorter. A null array or a failed read gives null.
        /// </summary>
        public async Task<List<T>> GetAsyncAll<T>(string[] keys)
        {
            try
            {
                _logger.LogInformation("Attempting to FETCH value in cache with key '{key}'", keys);

                return (await _redisDatabase
                   .GetAllAsync<T>(keys.ToHashSet())
                   .ConfigureAwait(false)).Where(x => x.Value != null).Select(x => x.Value).ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occured while FETCHING data in Redis for type '{typeName}' and key '{key}'. Message: {exMessage}",
                    typeof(T).Name, keys, ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Deletes a whole plain key; T is used only in the error log. The result is logged before
        /// it is returned, and false is also returned after a caught exception.
        /// </summary>
        public async Task<bool> RemoveAsync<T>(string key)
        {
            try
            {
                _logger.LogInformation("Attempting to DELETE value in cache with key '{key}'", key);

                var result = await _redisDatabase.RemoveAsync(key)
                    .ConfigureAwait(false);

                _logger.LogInformation("DELETE value in cache with key '{key}'. Result: {result}", key, result);
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occured while DELETING data in Redis for type '{typeName}' and key '{key}'. Message: {exMessage}",
                    typeof(T).Name, key, ex.Message);

                return false;
            }
        }
    }
}
