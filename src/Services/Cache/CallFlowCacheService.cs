/*
 * Keeps the live state of a call as a CallFlow object in Redis, under a tenant-scoped key, plus a
 * second tenant-free key that maps a call's RemoteId to that primary key string. Reads go through
 * GetCallFlowAsync, which turns any failure into null. Most writes go through
 * SetCallFlowWithDynamicTtlAsync, which picks the expiry from the call's parent status. Each
 * update reads the whole CallFlow, changes it in memory and writes the whole object back.
 * CreateCallFlowCacheAsync builds a flow from a CallLog, using the user, tenant-setting and
 * license caches to work out its capabilities.
 */
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

using CallLog = CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog;

/// <summary>
/// Holds no mutable state of its own: every call-flow read and write goes to _redisCacheService,
/// and the user, license and tenant caches are only read.
/// </summary>
public class CallFlowCacheService : ICallFlowCacheService
{
    // Default TTL for completed/failed calls
    private static readonly TimeSpan DefaultCompletedCallTtl = TimeSpan.FromMinutes(30);

    // Default TTL for active/in-progress calls
    private static readonly TimeSpan DefaultActiveCallTtl = TimeSpan.FromHours(4);

    // Default TTL for RemoteId mappings
    private static readonly TimeSpan DefaultRemoteIdMappingTtl = TimeSpan.FromMinutes(120);
    private readonly ILogger<CallFlowCacheService> _logger;
    /// <summary>
    /// The only store this class writes to; the other injected cache services are used only for
    /// lookups.
    /// </summary>
    private readonly IRedisCacheService _redisCacheService;
    private readonly IUserCacheService _userCacheService;
    private readonly ILicenseCacheService _licenseCacheService;
    private readonly ITenantCacheService _tenantCacheService;

    public CallFlowCacheService(
        ILogger<CallFlowCacheService> logger,
        IRedisCacheService redisCacheService,
        IUserCacheService userCacheService,
        ILicenseCacheService licenseCacheService,
        ITenantCacheService tenantCacheService)
    {
        _logger = logger;
        _redisCacheService = redisCacheService;
        _userCacheService = userCacheService;
        _licenseCacheService = licenseCacheService;
        _tenantCacheService = tenantCacheService;
    }

    /// <summary>
    /// Builds the key as "{tenantCode}.CallFlow:{callId}" and reads it. A cache miss and a failed
    /// read both return null, so callers cannot tell them apart. Many methods below depend on this
    /// null-on-failure behaviour.
    /// </summary>
    public async Task<Base.Models.CallFlow.CallFlow?> GetCallFlowAsync(
        string tenantCode,
        string callId)
    {
        try
        {
            var cacheKey = GetCallFlowCacheKey(tenantCode, callId);
            return await _redisCacheService.TryGetWithKeyAsync<Base.Models.CallFlow.CallFlow>(cacheKey)
                .ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception,
                "[CallFlowCacheService] Failed to get CallFlow - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return null;
        }
    }

    /// <summary>
    /// Does two reads. For RemoteId "CA9" it reads "CallFlow:CA9", which holds a key string such as
    /// "T1.CallFlow:42", then reads that key. The mapping's default TTL is 120 minutes and a
    /// completed flow's is 30, so the mapping can still exist after the flow has expired; the
    /// second read then returns null.
    /// </summary>
    public async Task<Base.Models.CallFlow.CallFlow?> GetCallFlowByRemoteIdAsync(string remoteId)
    {
        try
        {
            // RemoteId is globally unique per call, no tenant needed for lookup
            // Mapping key format: "CallFlow:{remoteId}" -> callFlowKey
            var remoteIdKey = GetRemoteIdCacheKey(remoteId);
            var callFlowKey = await _redisCacheService.TryGetWithKeyAsync<string>(remoteIdKey)
                .ConfigureAwait(false);

            // A missing or empty mapping stops the lookup before the second read.
            if (string.IsNullOrEmpty(callFlowKey))
            {
                _logger.LogDebug("[CallFlowCacheService] No CallFlow cache key found for RemoteId: {RemoteId} RemoteIdKey: {RemoteIdKey}",
                    remoteId,
                    remoteIdKey);
                return null;
            }

            // Get the actual CallFlow using the key
            var callFlow =
                await _redisCacheService.TryGetWithKeyAsync<Base.Models.CallFlow.CallFlow>(callFlowKey)
                    .ConfigureAwait(false);

            return callFlow;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception,
                "[CallFlowCacheService] Failed to get CallFlow by RemoteId - RemoteId: {RemoteId}",
                remoteId);
            return null;
        }
    }

    /// <summary>
    /// Passes ttl to the store as given, including null. The log shows "none" when no TTL is given.
    /// Returns the store's own result, or false if it throws.
    /// </summary>
    public async Task<bool> SetCallFlowAsync(
        string tenantCode,
        string callId,
        Base.Models.CallFlow.CallFlow callFlow,
        TimeSpan? ttl = null)
    {
        try
        {
            var cacheKey = GetCallFlowCacheKey(tenantCode, callId);
            var result = await _redisCacheService.CacheWithKeyAsync(cacheKey, callFlow, ttl)
                .ConfigureAwait(false);

            _logger.LogDebug(
                "[CallFlowCacheService] Set CallFlow - TenantCode: {TenantCode}, CallId: {CallId}, TTL: {TTL}",
                tenantCode,
                callId,
                ttl?.ToString() ?? "none");

            return result;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to set CallFlow - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return false;
        }
    }

    public async Task<bool> SetCallFlowWithDynamicTtlAsync(
        string tenantCode,
        string callId,
        Base.Models.CallFlow.CallFlow callFlow)
    {
        // Uses an exact, case-sensitive match on "in-progress" for the 4-hour TTL. Every other
        // value, including null, gets 30 minutes. Every update method calls this method, so each
        // save passes the TTL again based on the current status.
        var ttl = callFlow.ParentCallStatus == "in-progress"
            ? DefaultActiveCallTtl
            : DefaultCompletedCallTtl;

        return await SetCallFlowAsync(tenantCode, callId, callFlow, ttl).ConfigureAwait(false);
    }

    /// <summary>
    /// Stores the primary key string rather than the object. Later saves to the flow are therefore
    /// seen through the mapping without rewriting it. If ttl is null, the 120-minute default is
    /// used.
    /// </summary>
    public async Task<bool> SetRemoteIdMappingAsync(
        string remoteId,
        string tenantCode,
        string callId,
        TimeSpan? ttl = null)
    {
        try
        {
            var remoteIdKey = GetRemoteIdCacheKey(remoteId);
            var callFlowKey = GetCallFlowCacheKey(tenantCode, callId);
            var actualTtl = ttl ?? DefaultRemoteIdMappingTtl;

            // Store mapping: RemoteId -> CallFlowKey (not CallFlow object)
            // This allows lookup by RemoteId without tenant context
            var result =
                await _redisCacheService.CacheWithKeyAsync(remoteIdKey, callFlowKey, actualTtl)
                    .ConfigureAwait(false);

            _logger.LogDebug(
                "[CallFlowCacheService] Set RemoteId mapping - RemoteId: {RemoteId}, CallFlowKey: {CallFlowKey}",
                remoteId,
                callFlowKey);

            return result;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to set RemoteId mapping - RemoteId: {RemoteId}",
                remoteId);
            return false;
        }
    }

    /// <summary>
    /// Evicts only the tenant-scoped flow key. Any RemoteId mapping stays until its own TTL, and
    /// lookups through it then return null.
    /// </summary>
    public async Task<bool> RemoveCallFlowAsync(string tenantCode, string callId)
    {
        try
        {
            var cacheKey = GetCallFlowCacheKey(tenantCode, callId);
            var result = await _redisCacheService.CacheEvictWithKeyAsync<Base.Models.CallFlow.CallFlow>(cacheKey)
                .ConfigureAwait(false);

            _logger.LogDebug(
                "[CallFlowCacheService] Removed CallFlow - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);

            return result;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to remove CallFlow - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return false;
        }
    }

    /// <summary>
    /// Looks up the user first, then the tenant settings, then the license. It passes all three to
    /// CallCapabilitiesResolver. When the user is not found, the role passed is RoleType.Admin and
    /// the preferences are null. Any exception is logged, and the method returns CreateDefault's
    /// result, so it never throws to CreateCallFlowCacheAsync.
    /// </summary>
    public async Task<CallCapabilities> ResolveCapabilitiesAsync(
        string tenantCode,
        string userId,
        bool partyRecordAndTranscriptCallsEnabled)
    {
        try
        {
            // Fetch user first (three tiers: TenantSettings → User → License)
            var user = await _userCacheService.GetUserFromCache(tenantCode, userId)
                .ConfigureAwait(false);

            var tenantSettings = await _tenantCacheService
                .GetTenantSetting(tenantCode)
                .ConfigureAwait(false);

            // Fetch license
               License? license = null;
            // The license lookup runs only when a user was found and has a LicenseType. Otherwise
            // the resolver receives a null license.
            if (user?.LicenseType != null)
            {
                license = await _licenseCacheService.GetLicenseFromCache(tenantCode, user.LicenseType.Value)
                    .ConfigureAwait(false);
            }

            // Delegate to the resolver helper and log the three-tier security context
            var capabilities = CallCapabilitiesResolver.ResolveFromLicense(
                license,
                user?.Role ?? RoleType.Admin,
                tenantSettings,
                user?.Preferences,
                partyRecordAndTranscriptCallsEnabled);

            // Logs only the RTT and recording flags, not the full capability set.
            _logger.LogDebug("[CallFlowCacheService] Resolved capabilities - TenantCode: {TenantCode}, UserId: {UserId}, RTT: {RttEnabled}, Recording: {RecordingEnabled}, LicenseType: {LicenseType}",
                tenantCode, userId, capabilities.RttEnabled, capabilities.CallRecordingEnabled, user?.LicenseType);

            return capabilities;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to resolve capabilities - TenantCode: {TenantCode}, UserId: {UserId}",
                tenantCode,
                userId);
            // Return conservative defaults
            return CallCapabilitiesResolver.CreateDefault(null, null, true);
        }
    }

    /// <summary>
    /// Returns null when the flow is absent, when the read failed, or when the flow has no
    /// capabilities.
    /// </summary>
    public async Task<CallCapabilities?> GetCapabilitiesAsync(string tenantCode, string callId)
    {
        var callFlow = await GetCallFlowAsync(tenantCode, callId).ConfigureAwait(false);
        return callFlow?.Capabilities;
    }

    /// <summary>
    /// Replaces the whole capability object, then saves the flow with the status-based TTL. Returns
    /// false without writing when no flow is cached.
    /// </summary>
    public async Task<bool> SetCapabilitiesAsync(
        string tenantCode,
        string callId,
        CallCapabilities capabilities)
    {
        var callFlow = await GetCallFlowAsync(tenantCode, callId).ConfigureAwait(false);
        if (callFlow == null)
        {
            _logger.LogWarning(
                "[CallFlowCacheService] Cannot set capabilities - CallFlow not found - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return false;
        }

        callFlow.Capabilities = capabilities;
        return await SetCallFlowWithDynamicTtlAsync(tenantCode, callId, callFlow).ConfigureAwait(false);
    }

    /// <summary>
    /// An absent capability object is first replaced with an empty one, so updateAction never
    /// receives null. This method has no try/catch, so an exception thrown by updateAction reaches
    /// the caller and nothing is saved.
    /// </summary>
    public async Task<bool> UpdateCapabilityAsync(
        string tenantCode,
        string callId,
        Action<CallCapabilities> updateAction)
    {
        var callFlow = await GetCallFlowAsync(tenantCode, callId).ConfigureAwait(false);
        if (callFlow == null)
        {
            _logger.LogWarning(
                "[CallFlowCacheService] Cannot update capabilities - CallFlow not found - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return false;
        }

        callFlow.Capabilities ??= new CallCapabilities();
        updateAction(callFlow.Capabilities);

        return await SetCallFlowWithDynamicTtlAsync(tenantCode, callId, callFlow).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns true if any progress event on any child leg is "completed" or "in-progress". A call
    /// with a finished leg therefore still counts. With no flow or no child calls, it returns
    /// false.
    /// </summary>
    public async Task<bool> IsCallInProgressAsync(string tenantCode, string callId)
    {
        var callFlow = await GetCallFlowAsync(tenantCode, callId).ConfigureAwait(false);
        if (callFlow?.ChildCalls == null || callFlow.ChildCalls.Count == 0)
            return false;

        // Check if any child call has progress events for "completed" or "in-progress"
        return callFlow.ChildCalls.Any(cc => cc.ProgressEvents.Any(pe =>
            pe.ProgressStatus == "completed" ||
            pe.ProgressStatus == "in-progress"));
    }

    /// <summary>
    /// Narrower than IsCallInProgressAsync: only an "in-progress" event on some child leg counts. A
    /// "completed" event alone gives false.
    /// </summary>
    public async Task<bool> IsCallAnsweredAsync(string tenantCode, string callId)
    {
        var callFlow = await GetCallFlowAsync(tenantCode, callId).ConfigureAwait(false);
        if (callFlow?.ChildCalls == null || callFlow.ChildCalls.Count == 0)
            return false;

        // Check if any child call has progress events for "in-progress"
        return callFlow.ChildCalls.Any(cc => cc.ProgressEvents.Any(pe =>
            pe.ProgressStatus == "in-progress"));
    }

    /// <summary>
    /// Unlike the other methods, this one rethrows on failure instead of returning a fallback. It
    /// writes the RemoteId mapping before the flow itself. The results of both writes are ignored,
    /// so the returned flow may not actually be cached.
    /// </summary>
    public async Task<Base.Models.CallFlow.CallFlow> CreateCallFlowCacheAsync(
        CallLog callLog,
        FlowProgressEvent? initialProgressEvent = null,
        bool partyRecordAndTranscriptCallsEnabled = true)
    {
        // Computed outside the try block so the catch block can log it.
        var callId = callLog.Id.ToString();

        try
        {
            // Get agent name from user if UserId is available (username preferred over first name only)
            string? agentName = callLog.User?.Username ?? callLog.User?.FirstName;
            // The user cache is consulted only when the CallLog's own user gives no name and a
            // UserId exists. The preference then becomes DisplayName over FirstName.
            if (string.IsNullOrEmpty(agentName) && !string.IsNullOrEmpty(callLog.UserId))
            {
                var userDetails =
                    await _userCacheService.GetUserFromCache(callLog.TenantCode, callLog.UserId).ConfigureAwait(false);
                // Prefer DisplayName, then FirstName
                agentName = userDetails?.DisplayName ?? userDetails?.FirstName;
            }

            // Resolve UI capability flags from the three-tier hierarchy: TenantSettings → User → License
            CallCapabilities? capabilities = null;
            // Without a UserId no capabilities are resolved, and CreateCallFlow receives null.
            if (!string.IsNullOrEmpty(callLog.UserId))
            {
                capabilities =
                    await ResolveCapabilitiesAsync(
                        callLog.TenantCode,
                        callLog.UserId,
                        partyRecordAndTranscriptCallsEnabled).ConfigureAwait(false);
            }

            // Create CallFlow from CallLog
            var callFlow = callLog.CreateCallFlow(capabilities, agentName);

            // Add own-leg child call and initial progress event when an initial event is given
            if (initialProgressEvent != null)
            {
                // The child leg is keyed by RemoteId when present. For example, RemoteId null and
                // Id 42 gives the child call SID "42". The progress event is attached to that same
                // SID and user id.
                var childCallSid = callLog.RemoteId ?? callId;
                var userId = callLog.UserId ?? string.Empty;
                callFlow.AddChildCall(userId, childCallSid);
                callFlow.AddProgressEvent(initialProgressEvent, childCallSid, userId);
            }

            // Cache RemoteId -> CallFlow mapping for callbacks that arrive with RemoteId
            if (!string.IsNullOrEmpty(callLog.RemoteId))
            {
                // Skipped when RemoteId is null or empty, so such a call cannot be found by
                // GetCallFlowByRemoteIdAsync.
                await SetRemoteIdMappingAsync(callLog.RemoteId, callLog.TenantCode, callId).ConfigureAwait(false);
            }

            // Set with dynamic TTL based on call status
            await SetCallFlowWithDynamicTtlAsync(callLog.TenantCode, callId, callFlow).ConfigureAwait(false);

            _logger.LogDebug(
                "[CallFlowCacheService] Created CallFlow cache - TenantCode: {TenantCode}, CallId: {CallId}, RemoteId: {RemoteId}, Agent: {AgentName}",
                callLog.TenantCode,
                callId,
                callLog.RemoteId,
                agentName);

            return callFlow;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to create CallFlow cache - TenantCode: {TenantCode}, CallId: {CallId}",
                callLog.TenantCode,
                callId);
            // Rethrows the original exception after logging, keeping its stack trace.
            throw;
        }
    }

    /// <summary>
    /// Returns an existing cached flow unchanged: its capabilities are not resolved again, even if
    /// partyRecordAndTranscriptCallsEnabled differs. A new flow is created without an initial
    /// progress event, so it starts with no child call.
    /// </summary>
    public async Task<Base.Models.CallFlow.CallFlow> GetOrCreateCallFlowAsync(
        CallLog callLog,
        bool partyRecordAndTranscriptCallsEnabled = true)
    {
        var callId = callLog.Id.ToString();

        var callFlow = await GetCallFlowAsync(callLog.TenantCode, callId).ConfigureAwait(false);
        if (callFlow != null)
        {
            _logger.LogDebug(
                "[CallFlowCacheService] Found existing CallFlow - TenantCode: {TenantCode}, CallId: {CallId}",
                callLog.TenantCode,
                callId);
            return callFlow;
        }

        _logger.LogDebug(
            "[CallFlowCacheService] CallFlow not found, creating new - TenantCode: {TenantCode}, CallId: {CallId}",
            callLog.TenantCode,
            callId);
        return await CreateCallFlowCacheAsync(
            callLog,
            initialProgressEvent: null,
            partyRecordAndTranscriptCallsEnabled: partyRecordAndTranscriptCallsEnabled).ConfigureAwait(false);
    }

    /// <summary>
    /// The save key is rebuilt from callFlow.TenantCode and CallRecordId, with empty strings when
    /// they are null. These must match the tenant code and call id the flow was cached under, or a
    /// different key is written. The caller's object is changed before the save, so on a null
    /// return it already holds the new event.
    /// </summary>
    public async Task<Base.Models.CallFlow.CallFlow?> AddProgressEventAsync(
        Base.Models.CallFlow.CallFlow callFlow,
        FlowProgressEvent progressEvent,
        string childCallSid,
        string userId)
    {
        // Returns null here without throwing and without touching the cache.
        if (callFlow == null)
        {
            _logger.LogWarning("[CallFlowCacheService] Cannot add progress event - CallFlow is null");
            return null;
        }

        // Read before the try block so the catch can log them.
        var tenantCode = callFlow.TenantCode ?? string.Empty;
        var callId = callFlow.CallRecordId ?? string.Empty;

        try
        {
            callFlow.AddProgressEvent(progressEvent, childCallSid, userId);

            var success = await SetCallFlowWithDynamicTtlAsync(tenantCode, callId, callFlow).ConfigureAwait(false);
            if (!success)
            {
                _logger.LogWarning(
                    "[CallFlowCacheService] Failed to save CallFlow after adding progress event - TenantCode: {TenantCode}, CallId: {CallId}",
                    tenantCode,
                    callId);
                return null;
            }

            _logger.LogDebug(
                "[CallFlowCacheService] Added progress event - TenantCode: {TenantCode}, CallId: {CallId}, Status: {Status}",
                tenantCode,
                callId,
                progressEvent.ProgressStatus);

            return callFlow;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to add progress event - TenantCode: {TenantCode}, CallId: {CallId}",
                tenantCode,
                callId);
            return null;
        }
    }

    /// <summary>
    /// Returns false when metadata is null or empty, without saving. Otherwise returns true only
    /// when the save succeeds.
    /// </summary>
    public async Task<bool> UpdateMetadataAsync(
        Base.Models.CallFlow.CallFlow callFlow,
        Dictionary<string, object> metadata)
    {
        try
        {
            if (metadata == null || metadata.Count == 0)
            {
                _logger.LogWarning("[CallFlowCacheService] Cannot update metadata - Metadata is null or empty");
                return false;
            }

            // Merge new metadata with existing metadata
            var updatedMetadata = new Dictionary<string, object>(
                callFlow.Metadata ?? new Dictionary<string, object>());

            // Incoming values overwrite existing ones with the same key. For example, {a:1, b:2}
            // merged with {b:3} gives {a:1, b:3}. Existing keys that are not in the input are
            // kept.
            foreach (var kvp in metadata)
            {
                updatedMetadata[kvp.Key] = kvp.Value;
            }

            callFlow.Metadata = updatedMetadata;

            var success = await SetCallFlowWithDynamicTtlAsync(
                callFlow.TenantCode,
                callFlow.CallRecordId,
                callFlow).ConfigureAwait(false);

            if (!success)
            {
                _logger.LogWarning(
                    "[CallFlowCacheService] Failed to update metadata - TenantCode: {TenantCode}, CallId: {CallId}",
                    callFlow.TenantCode,
                    callFlow.CallRecordId);
                return false;
            }

            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to update metadata - TenantCode: {TenantCode}, CallId: {CallId}",
                callFlow.TenantCode,
                callFlow.CallRecordId);
            return false;
        }
    }

    /// <summary>
    /// Each argument is applied only when it is non-null, so passing null leaves that field as it
    /// is; these fields cannot be cleared through this method. The flow is saved even when every
    /// argument is null.
    /// </summary>
    public async Task<bool> UpdateAiFeaturesAsync(
        Base.Models.CallFlow.CallFlow callFlow,
        bool? isNeedHelp = null,
        string? recentSummary = null,
        string? recentSentiment = null,
        double? recentSentimentScore = null)
    {
        if (callFlow == null)
        {
            _logger.LogWarning("[CallFlowCacheService] Cannot update AI features - CallFlow is null");
            return false;
        }

        try
        {
            if (isNeedHelp.HasValue)
            {
                callFlow.IsNeedHelp = isNeedHelp.Value;
            }

            if (recentSummary != null)
            {
                callFlow.RecentSummary = recentSummary;
            }

            if (recentSentiment != null)
            {
                callFlow.RecentSentiment = recentSentiment;
            }

            if (recentSentimentScore.HasValue)
            {
                callFlow.RecentSentimentScore = recentSentimentScore.Value;
            }

            var success = await SetCallFlowWithDynamicTtlAsync(
                callFlow.TenantCode,
                callFlow.CallRecordId,
                callFlow).ConfigureAwait(false);

            if (!success)
            {
                _logger.LogWarning(
                    "[CallFlowCacheService] Failed to save CallFlow after updating AI features - TenantCode: {TenantCode}, CallId: {CallId}",
                    callFlow.TenantCode,
                    callFlow.CallRecordId);
                return false;
            }

            return true;
        }
        catch (Exception exception)
        {
            _logger.LogError(
                exception,
                "[CallFlowCacheService] Failed to update AI features - TenantCode: {TenantCode}, CallId: {CallId}",
                callFlow.TenantCode,
                callFlow.CallRecordId);
            return false;
        }
    }

    /// <summary>
    /// For example, tenant "T1" and call "42" give "T1.CallFlow:42". SetRemoteIdMappingAsync stores
    /// this string as the mapping value.
    /// </summary>
    private static string GetCallFlowCacheKey(string tenantCode, string callId)
    {
        return $"{tenantCode}.CallFlow:{callId}";
    }

    /// <summary>
    /// Has no tenant prefix. For example, "CA9" gives "CallFlow:CA9", which any tenant can look up.
    /// </summary>
    private static string GetRemoteIdCacheKey(string remoteId)
    {
        // RemoteId is globally unique per call, no tenant needed
        return $"CallFlow:{remoteId}";
    }
}
