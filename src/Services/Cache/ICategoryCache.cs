/*
 * Declares two generic cache contracts over types that derive from Entity and implement IEntity.
 * Each groups its operations into store, read and evict, and each has variants keyed by tenant
 * code and variants keyed by a raw cache key. ICategoryCache adds list reads across all items, one
 * tenant, a predicate or a key prefix. IEntityCache stores by tenant code with optional key
 * selectors, and it reads or evicts only single values.
 */
using System.Collections.Concurrent;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface ICategoryCache
{
    #region Add & Update
    /// <summary>
    /// timeToLive defaults to null and includeIdInKey defaults to true. Unlike the read and evict
    /// members, the store overloads take no tenant code.
    /// </summary>
    Task<bool> CacheAsync<T>(T entity, TimeSpan? timeToLive = null, bool includeIdInKey = true) where T : Entity, IEntity;
    Task<bool> CacheAsync<T>(IEnumerable<T> entities, TimeSpan? timeToLive = null, bool includeIdInKey = true) where T : Entity, IEntity;
    /// <summary>
    /// The WithKey and ByPrefix members drop the Entity and IEntity constraint, so any T can go
    /// under a key the caller builds in full.
    /// </summary>
    Task<bool> CacheWithKeyAsync<T>(string cacheKey, T entity, TimeSpan? timeToLive = null);
     #endregion
    
    #region Get
    Task<T> TryGetAsync<T>(string tenantCode, string id) where T : Entity, IEntity;
    Task<T> TryGetAsync<T>(string tenantCode) where T : Entity, IEntity;
    Task<T> TryGetWithKeyAsync<T>(string cacheKey);
    Task<List<T>> GetAllItemsAsync<T>() where T : Entity, IEntity;
    Task<List<T>> GetAllItemsAsync<T>(string tenantCode) where T : Entity, IEntity;
    /// <summary>
    /// The predicate is a Func delegate rather than an expression, so it runs against items in
    /// process.
    /// </summary>
    Task<List<T>> GetItemsAsync<T>(string tenantCode, Func<T, bool> predicate) where T : Entity, IEntity;
    Task<List<T>> GetAllItemsByPrefixAsync<T>(string cacheKey);
    #endregion
        
    #region Delete 
    Task<bool> CacheEvictAsync<T>(string tenantCode, string id) where T : Entity, IEntity;
    Task<bool> CacheEvictAsync<T>(string tenantCode) where T : Entity, IEntity;
    Task<bool> CacheEvictWithKeyAsync<T>(string cacheKey);
    #endregion
}

public interface IEntityCache
{
   #region Add & Update
   Task<bool> CacheAsync<T>(string tenantCode, T entity, TimeSpan? timeToLive = null, bool includeIdInKey = true)
       where T : Entity, IEntity;

   /// <summary>
   /// The keyPicker overload derives the key from the entity. The keyPickerValue overload below
   /// takes the value directly and relaxes the constraint to class, so reference types that are not
   /// Entity types can be stored.
   /// </summary>
   Task<bool> CacheAsync<T>(string tenantCode, T entity, Func<T, string> keyPicker, TimeSpan? timeToLive = null)
       where T : Entity, IEntity;
   Task<bool> CacheAsync<T>(string tenantCode, T entity, string keyPickerValue, TimeSpan? timeToLive = null)
       where T : class;
   Task<bool> CacheAsync<T>(string tenantCode, IEnumerable<T> entities, TimeSpan? timeToLive = null)
       where T : Entity, IEntity;
   Task<bool> CacheWithKeyAsync<T>(string cacheKey, T entity, TimeSpan? timeToLive = null);
   #endregion
    
   #region Get 
   /// <summary>
   /// The read and evict members of IEntityCache carry no constraint, so any T can be requested.
   /// </summary>
   Task<T> TryGetAsync<T>(string tenantCode, string id);
   Task<T> TryGetAsync<T>(string tenantCode);
   Task<T> TryGetWithKeyAsync<T>(string cacheKey);
   #endregion
        
   #region Delete 
   Task<bool> CacheEvictAsync<T>(string tenantCode, string id);
   Task<bool> CacheEvictAsync<T>(string tenantCode);
   Task<bool> CacheEvictWithKeyAsync<T>(string cacheKey);
   #endregion
   
}
