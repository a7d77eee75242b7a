/*
 * Declares a lower-level cache contract. The caller builds a key from tenant, type and id with the
 * BuildKey members, then passes that key to the item-array or single-value operations.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;
public interface IRedisCacheServiceV2
{
    string BuildKeyByTenantAndType<T>(string tenantCode);
    string BuildKeyByTypeOnly<T>();
    string BuildKeyByTenantTypeAndId<T>(string tenantCode, string entityId);
    Task<bool> SetItemsAsync<T>(string cacheKey, T[] items);
    Task<bool> SetItemAsync<T>(string cacheKey, T item);
    /// <summary>
    /// Like the other predicates here, this one is a Func delegate, so the selection is evaluated
    /// in process.
    /// </summary>
    Task<bool> ReplaceItemsAsync<T>(string cacheKey, T[] items, Func<T, bool> predicate);
    Task<T[]> GetAllItemsAsync<T>(string cacheKey);
    Task<T[]> GetItemsAsync<T>(string cacheKey, Func<T, bool> predicate);
    Task<T> GetItemAsync<T>(string cacheKey, Func<T, bool> predicate);
    Task<bool> UpdateItemAsync<T>(string cacheKey, T item, Func<T, bool> predicate);
    Task<bool> DeleteItemByIdAsync<T>(string cacheKey, Func<T, bool> predicate);
    Task<bool> RemoveAllAsync<T>(string cacheKey);
    Task<bool> ExistsAsync(string key);
    /// <summary>
    /// ttl is nullable but has no default, so callers must pass null explicitly to omit it.
    /// </summary>
    Task<bool> SetAsync<T>(string key, T value, TimeSpan? ttl);
    Task<T> GetAsync<T>(string key);
    /// <summary>
    /// Takes several keys at once and returns a List, unlike the array results of the item
    /// operations.
    /// </summary>
    Task<List<T>> GetAsyncAll<T>(string[] keys);
    Task<bool> RemoveAsync<T>(string key);
}
