using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

using CallLog = CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog;

/// <summary>
/// Service interface for managing CallFlow cache operations in Redis.
/// Handles real-time call state management including progress events and capabilities.
/// </summary>
public interface ICallFlowCacheService
{
    /// <summary>
    /// Gets a CallFlow from cache by tenant code and call ID.
    /// Automatically uses Remote Call ID if the provided callId is not a valid GUID.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier (GUID or Remote Call ID)</param>
    /// <returns>The CallFlow if found, null otherwise</returns>
    Task<CallFlow?> GetCallFlowAsync(string tenantCode, string callId);

    /// <summary>
    /// Gets a CallFlow from cache by Remote Call ID.
    /// </summary>
    /// <param name="remoteId">The Remote Call ID</param>
    /// <returns>The CallFlow if found, null otherwise</returns>
    Task<CallFlow?> GetCallFlowByRemoteIdAsync(string remoteId);

    /// <summary>
    /// Sets a CallFlow in cache with the specified TTL.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <param name="callFlow">The CallFlow to cache</param>
    /// <param name="ttl">Time to live for the cache entry</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> SetCallFlowAsync(string tenantCode, string callId, CallFlow callFlow, TimeSpan? ttl = null);

    /// <summary>
    /// Sets a CallFlow in cache with the appropriate TTL based on call status.
    /// - Active calls: 10 minutes (updated regularly)
    /// - Completed calls: 1 hour (final stats, faster retrieval)
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <param name="callFlow">The CallFlow to cache</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> SetCallFlowWithDynamicTtlAsync(string tenantCode, string callId, CallFlow callFlow);

    /// <summary>
    /// Creates cache entries mapping a Remote Call ID to tenant and call flow IDs.
    /// </summary>
    /// <param name="remoteId">The Remote Call ID</param>
    /// <param name="tenantCode">The tenant code</param>
    /// <param name="callId">The call flow ID</param>
    /// <param name="ttl">Time to live (defaults to 10 minutes)</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> SetRemoteIdMappingAsync(string remoteId, string tenantCode, string callId, TimeSpan? ttl = null);

    /// <summary>
    /// Removes a CallFlow from cache.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> RemoveCallFlowAsync(string tenantCode, string callId);

    /// <summary>
    /// Resolves CallCapabilities from all enabled addons for an incoming call.
    /// Does NOT persist — the ephemeral object is stored inside CallFlow cache.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="userId">The call owner's user ID (used to evaluate per-user addon configurations)</param>
    /// <param name="partyRecordAndTranscriptCallsEnabled">Server-hint flag (default true = let addon decide)</param>
    /// <returns>Resolved CallCapabilities</returns>
    Task<CallCapabilities> ResolveCapabilitiesAsync(string tenantCode, string userId, bool partyRecordAndTranscriptCallsEnabled = true);

    /// <summary>
    /// Retrieves capabilities for a call from its CallFlow cache.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <returns>CallCapabilities if present in cache, null otherwise</returns>
    Task<CallCapabilities?> GetCapabilitiesAsync(string tenantCode, string callId);

    /// <summary>
    /// Sets capabilities in the call's CallFlow cache.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <param name="capabilities">The capabilities to store</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> SetCapabilitiesAsync(string tenantCode, string callId, CallCapabilities capabilities);

    /// <summary>
    /// Updates a specific capability field in the cached CallCapabilities.
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <param name="updateAction">Action to modify the capabilities</param>
    /// <returns>True if successful, false otherwise</returns>
    Task<bool> UpdateCapabilityAsync(string tenantCode, string callId, Action<CallCapabilities> updateAction);

    /// <summary>
    /// Checks if a call has an InProgress status (ringing).
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <returns>True if call is InProgress, false otherwise</returns>
    Task<bool> IsCallInProgressAsync(string tenantCode, string callId);

    /// <summary>
    /// Checks if a call has been answered (Connected status).
    /// </summary>
    /// <param name="tenantCode">The tenant identifier</param>
    /// <param name="callId">The call identifier</param>
    /// <returns>True if call is Connected, false otherwise</returns>
    Task<bool> IsCallAnsweredAsync(string tenantCode, string callId);

    /// <summary>
    /// Creates a complete CallFlow cache entry when an active call starts with "InProgress" status.
    /// Initializes the CallFlow with call start event, direction-based flow (inbound/outbound),
    /// and sets up all necessary cache keys for call state tracking and event correlation.
    /// </summary>
    /// <param name="callLog">The call log to create cache for</param>
    /// <param name="initialProgressEvent">Optional first progress event to add to the flow</param>
    /// <returns>The created CallFlow</returns>
    Task<CallFlow> CreateCallFlowCacheAsync(CallLog callLog, FlowProgressEvent? initialProgressEvent = null, bool partyRecordAndTranscriptCallsEnabled = true);

    /// <summary>
    /// Retrieves existing CallFlow from cache, or creates a new one if it doesn't exist.
    /// When creating a new CallFlow, automatically adds a call start event with proper context.
    /// </summary>
    /// <param name="callLog">The call log to get or create cache for</param>
    /// <returns>The existing or newly created CallFlow</returns>
    Task<CallFlow> GetOrCreateCallFlowAsync(CallLog callLog, bool partyRecordAndTranscriptCallsEnabled = true);

    /// <summary>
    /// Adds a progress event to the CallFlow.
    /// Call flows are built incrementally as child calls respond (hold, transfer, dial failed, etc.)
    /// </summary>
    /// <param name="callFlow">The call flow to update</param>
    /// <param name="progressEvent">The progress event to add</param>
    /// <param name="childCallSid">Child call SID (for outbound leg tracking)</param>
    /// <param name="userId">User ID associated with the progress event</param>
    /// <returns>The updated CallFlow</returns>
    Task<CallFlow> AddProgressEventAsync(
        CallFlow callFlow,
        FlowProgressEvent progressEvent,
        string? childCallSid,
        string? userId);

    /// <summary>
    /// Updates the metadata of a CallFlow, merging the provided metadata with the existing metadata.
    /// </summary>
    /// <param name="callFlow">The call flow to update</param>
    /// <param name="metadata">The metadata to merge into the existing metadata</param>
    /// <returns>True if the update was successful, false otherwise</returns>
    Task<bool> UpdateMetadataAsync(CallFlow callFlow, Dictionary<string, object> metadata);

    /// <summary>
    /// Updates AI features in CallFlow cache for live AI description.
    /// Non-blocking operation after DB operations complete.
    /// </summary>
    /// <param name="callFlow">The call flow to update</param>
    /// <param name="isNeedHelp">Detected help signal from transcript</param>
    /// <param name="recentSummary">Recent call summary from AI</param>
    /// <param name="recentSentiment">Recent detected sentiment</param>
    /// <param name="recentSentimentScore">Sentiment score (-1.0 to 1.0)</param>
    /// <returns>True if update was successful, false otherwise</returns>
    Task<bool> UpdateAiFeaturesAsync(
        CallFlow callFlow,
        bool? isNeedHelp = null,
        string? recentSummary = null,
        string? recentSentiment = null,
        double? recentSentimentScore = null);
}
