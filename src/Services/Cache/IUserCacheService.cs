/*
 * Declares two tenant-scoped caches behind one interface. One holds User records, read all at
 * once, singly or by a list of IDs; the other holds UserOnlineStatus connection entries, which
 * have an update separate from set.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface IUserCacheService
{
    Task<User[]?> GetAllTenentUsersFromCache(string tenantCode);
    Task<User?> GetUserFromCache(string tenantCode, string userId);
    /// <summary>
    /// The return type is nullable, so callers must handle null as well as an empty array.
    /// </summary>
    Task<User[]?> GetTenantUsersFromCache(string tenantCode, List<string> userIds);
    Task<bool> SetUserInCache(string tenantCode, User user);
    Task<bool> RemoveUserFromCache(string tenantCode, string userId);
    
    Task<UserOnlineStatus[]?> GetAllUsersConnectionFromCache(string tenantCode);
    Task<UserOnlineStatus?> GetUserConnectionFromCache(string tenantCode, string userId);
    Task<bool> SetUserConnectionInCache(string tenantCode, UserOnlineStatus userOnlineStatus);
    Task<bool> RemoveUserConnectionFromCache(string tenantCode, string userId);
    Task<bool> UpdateUserConnectionInCache(string tenantCode, UserOnlineStatus userOnlineStatus);
}
