/*
 * Serves tenant-scoped user records from Redis using a read-through pattern. It also stores
 * per-user online-status entries, which exist only in Redis. Keys follow the form
 * "{tenantCode}.{TypeName}:{id}", so user and status entries for the same id stay apart. On a
 * cache miss or an incomplete hit, user reads query the repository and write what they found back
 * to Redis. Every user write, whether a read-back or SetUserInCache, uses the expiry from
 * GetUserDataTimeToLive. Status entries are written through CacheWithKeyAsync, which is given no
 * expiry argument.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class UserCacheService : IUserCacheService
{
    private readonly IRedisCacheService _redisCacheService;
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger _logger;
    private readonly IEntityRepository<User> _userDbOperations;

    /// <summary>
    /// The options value is read once here, so later changes to the expiry settings are not seen by
    /// this instance.
    /// </summary>
    public UserCacheService(IRedisCacheService cacheService,
                            IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
                            IEntityRepository<User> userDbOperations,
                            ILogger<UserCacheService> logger)
    {
        _redisCacheService = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _userDbOperations = userDbOperations;
        _logger = logger;
    }

    public async Task<User?> GetUserFromCache(string tenantCode, string userId)
    {
        // Empty strings are rejected the same way as null, both with ArgumentNullException.
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        if (string.IsNullOrEmpty(userId))
        {
            throw new ArgumentNullException("User Id", "User Id cannot be null.");
        }

        var user = await _redisCacheService.TryGetAsync<User>(tenantCode, userId).ConfigureAwait(false);

        if (user == null)
        {
            // The repository is queried by user id alone. Only a found user is cached, so an id
            // with no record reaches the database on every call.
            user = await _userDbOperations.GetAsync(userId).ConfigureAwait(false);

            if (user != null)
            {
                await _redisCacheService.CacheAsync(user, GetUserDataTimeToLive(), true).ConfigureAwait(false);
            }
        }

        return user;
    }

    public async Task<bool> RemoveUserFromCache(string tenantCode, string userId)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        if (string.IsNullOrEmpty(userId))
        {
            throw new ArgumentNullException("User Id", "User Id cannot be null.");
        }

        return await _redisCacheService.CacheEvictAsync<User>(tenantCode, userId).ConfigureAwait(false);
    }

    public async Task<bool> SetUserInCache(string tenantCode, User user)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        if (user == null)
        {
            throw new ArgumentNullException(nameof(user), "User object cannot be null.");
        }

        return await _redisCacheService.CacheAsync(user, GetUserDataTimeToLive(), true).ConfigureAwait(false);
    }

    public async Task<User[]?> GetAllTenentUsersFromCache(string tenantCode)
    {
        // The trailing colon limits the prefix to User keys of this tenant. For example, tenant
        // "t1" gives "t1.User:" and does not match "t1.UserOnlineStatus:...".
        var pattern = $"{tenantCode}.{nameof(User)}:";

        var usersList = await _redisCacheService.GetAllItemsByPrefixAsync<User>(pattern).ConfigureAwait(false);
        var users = usersList.ToArray();

        // An empty cache result loads every non-deleted user of the tenant from the repository.
        // The whole array is then cached in one call.
        if (users == null || users.Length == 0)
        {
            users = await _userDbOperations.GetAsync(tenantCode, u => u.IsDeleted == false).ConfigureAwait(false);
            await _redisCacheService.CacheAsync(users, GetUserDataTimeToLive(), true).ConfigureAwait(false);
        }

        return users;
    }

    public async Task<User[]?> GetTenantUsersFromCache(string tenantCode, List<string> userIds)
    {
        // Keys are built in the same format used by the single-user entries, so both paths read
        // and write the same Redis entries.
        var userKeys = userIds.Select(u => $"{tenantCode}.{nameof(User)}:{u}").ToList();

        var usersList = await _redisCacheService.TryGetWithKeysAsync<User>(userKeys).ConfigureAwait(false);
        var users = usersList.ToArray();

        // Any miss makes the count comparison fail. For example, with 3 ids requested and 2 found,
        // all 3 are reloaded from the repository, non-deleted only, and cached again.
        if (userIds.Count() == users.Count())
        {
            return users;
        }

        users = await _userDbOperations.GetAsync(tenantCode, u => u.IsDeleted == false && userIds.Contains(u.Id)).ConfigureAwait(false);

        await _redisCacheService.CacheAsync(users, GetUserDataTimeToLive(), true).ConfigureAwait(false);

        return users;
    }

    public async Task<UserOnlineStatus[]?> GetAllUsersConnectionFromCache(string tenantCode)
    {
        // This prefix has no trailing colon, unlike the user pattern above.
        var pattern = $"{tenantCode}.{nameof(UserOnlineStatus)}";

        var usersList = await _redisCacheService.GetAllItemsByPrefixAsync<UserOnlineStatus>(pattern).ConfigureAwait(false);

        return usersList.ToArray();
    }

    public async Task<UserOnlineStatus?> GetUserConnectionFromCache(string tenantCode, string userId)
    {
        var userKey = $"{tenantCode}.{nameof(UserOnlineStatus)}:{userId}";

        return await _redisCacheService.TryGetWithKeyAsync<UserOnlineStatus>(userKey).ConfigureAwait(false);
    }

    public async Task<bool> SetUserConnectionInCache(string tenantCode, UserOnlineStatus userOnlineStatus)
    {
        // The key comes from the status object's Id. It matches the key that the get and remove
        // methods build from a userId only when the two values are the same.
        var userKey = $"{tenantCode}.{nameof(UserOnlineStatus)}:{userOnlineStatus.Id}";

        return await _redisCacheService.CacheWithKeyAsync(userKey, userOnlineStatus).ConfigureAwait(false);
    }

    public async Task<bool> RemoveUserConnectionFromCache(string tenantCode, string userId)
    {
        var userKey = $"{tenantCode}.{nameof(UserOnlineStatus)}:{userId}";

        return await _redisCacheService.CacheEvictWithKeyAsync<UserOnlineStatus>(userKey).ConfigureAwait(false);
    }

    public async Task<bool> UpdateUserConnectionInCache(string tenantCode, UserOnlineStatus userOnlineStatus)
    {
        // A status with no connected clients is evicted rather than stored. The method returns
        // true whatever the cache calls report.
        if (userOnlineStatus.ConnectedClients.Any())
        {
            var userKey = $"{tenantCode}.{nameof(UserOnlineStatus)}:{userOnlineStatus.Id}";
            await _redisCacheService.CacheWithKeyAsync(userKey, userOnlineStatus).ConfigureAwait(false);
        }
        else
        {
            await RemoveUserConnectionFromCache(tenantCode, userOnlineStatus.Id).ConfigureAwait(false);
        }

        return true;
    }

    /// <summary>
    /// Looks up the "User" entry in DurationInMinutes. A value of 30 gives a 30-minute TimeSpan.
    /// With no entry the result is null, which is passed on to CacheAsync as the expiry.
    /// </summary>
    private TimeSpan? GetUserDataTimeToLive()
    {
        if (_redisTtlConfig.DurationInMinutes.ContainsKey(nameof(User)))
        {
            return TimeSpan.FromMinutes((double)_redisTtlConfig.DurationInMinutes[nameof(User)]!);
        }

        return null;
    }
}
