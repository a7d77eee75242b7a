/*
 * Declares a tenant-scoped contract for caching User objects, with per-user get, set, update and
 * remove, plus a read of all of a tenant's users as an array.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface IUserRedisCacheService
{
    Task<User[]> GetAllTenentUsersFromCache(string tenantCode);
    Task<User> GetUserFromCache(string tenantCode, string userId);
    Task<bool> SetUserInCache(string tenantCode, User user);
    Task<bool> RemoveUserFromCache(string tenantCode, string userId);
    Task<bool> UpdateUserInCache(string tenantCode, User user);
}
