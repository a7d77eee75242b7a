using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Cache of call activity messages kept in Redis. The tenant code is part of the key, so the same
/// callId under two tenants maps to separate entries. A read miss returns an empty list rather than
/// null, so callers cannot tell a missing entry from one that was cached empty. Writes and removes
/// report failure through their bool result, not by throwing.
/// </summary>
public interface ICallActivityCacheService
{
    /// <summary>
    /// Retrieves call activity messages for a specific tenant and call ID from Redis cache.
    /// </summary>
    /// <param name="tenantCode">The tenant code to separate call activity within Redis</param>
    /// <param name="callId">The call ID string</param>
    /// <returns>List of call activity messages, or empty list if not found</returns>
    Task<List<CallActivityMessage>> GetCallActivityMessagesAsync(string tenantCode, string callId);

    /// <summary>
    /// Caches call activity messages for a specific tenant and call ID with the specified TTL.
    /// </summary>
    /// <param name="tenantCode">The tenant code to use as part of the redis key</param>
    /// <param name="callId">The call ID string</param>
    /// <param name="messages">The list of call activity messages to cache</param>
    /// <param name="ttl">Optional TTL, defaults to service's default TTL</param>
    /// <returns>True if successfully cached, false otherwise</returns>
    Task<bool> SetCallActivityMessagesAsync(string tenantCode, string callId, List<CallActivityMessage> messages, TimeSpan? ttl = null);
    
    
    /// <summary>
    /// Removes cached call activity messages for a specific tenant and call ID.
    /// </summary>
    /// <param name="tenantCode">The tenant code</param>
    /// <param name="callId">The call ID string</param>
    /// <returns>True if successfully removed, false otherwise</returns>
    Task<bool> RemoveCallActivityMessagesAsync(string tenantCode, string callId);
}
