/*
 * Keeps Client records in the Redis cache by tenant code and falls back to the repository when an
 * entry is missing or lacks ZitadelOrganizationId. Lookups by CRM remote id or ZitadelSfClientId
 * first read an index entry that maps the id to a tenant code. They then load that tenant through
 * GetClientAsync, and otherwise scan every cached client. UpsertClientAsync is the only method
 * here that writes. The database reload and both scan fallbacks call it, so later lookups can use
 * the index.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class ClientCacheService : IClientCacheService
{
    private const string ClientKeyPrefix = "Client";
    /// <summary>
    /// Prefix of the id-to-tenant-code index entries; it starts with "Client" but not with
    /// "Client:", so the client scan, which adds the colon, never reads index entries.
    /// </summary>
    private const string ClientIndexPrefix = "ClientIdx";
    private readonly IRedisCacheService _redisCacheService;
    private readonly RedisTimeToLiveConfiguration _redisTtlConfig;
    private readonly ILogger<ClientCacheService> _logger;
    private readonly IEntityRepository<Client> _clientDbOperations;

    public ClientCacheService(IRedisCacheService cacheService,
        IOptions<RedisTimeToLiveConfiguration> redisTtlConfig,
        ILogger<ClientCacheService> logger,
        IEntityRepository<Client> clientDbOperations)
    {
        _redisCacheService = cacheService;
        _redisTtlConfig = redisTtlConfig.Value;
        _logger = logger;
        _clientDbOperations = clientDbOperations;
    }

    /// <summary>
    /// A cached client with an empty ZitadelOrganizationId is treated as a miss. If the database
    /// then has no row, null is returned even though a cached copy existed, and nothing is written.
    /// </summary>
    public async Task<Client> GetClientAsync(string tenantCode)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        var client = await _redisCacheService.TryGetAsync<Client>(tenantCode).ConfigureAwait(false);
        if (client == null || string.IsNullOrEmpty(client.ZitadelOrganizationId))
        {
            // Hit the DB when the cache is empty or the cached client lacks the organization id.
            if (client == null)
            {
                _logger.LogWarning("Client for '{TenantCode}' not found in cache", tenantCode);
            }
            else
            {
                _logger.LogDebug("Client cache for '{TenantCode}' missing SpaceGate org id; reloading from database", tenantCode);
            }

            client = await _clientDbOperations.GetFirstOrDefaultByTenantCodeAsync(tenantCode)
                .ConfigureAwait(false);
            if (client != null)
            {
                // Rewrites the client entry and its index keys, so the next call finds the
                // organization id in the cache.
                await UpsertClientAsync(client).ConfigureAwait(false);
            }
        }

        return client;
    }

    /// <summary>
    /// The index hit is accepted only if the loaded client is in the requested tenant and still
    /// carries this remote id; any other outcome falls through to the scan rather than returning
    /// null.
    /// </summary>
    public async Task<Client?> GetClientByCrmRemoteIdAsync(string crmRemoteId, string? tenantCode = null)
    {
        if (string.IsNullOrEmpty(crmRemoteId))
        {
            throw new ArgumentNullException(nameof(crmRemoteId));
        }

        var indexKey = BuildCrmRemoteIdIndexKey(crmRemoteId);
        var cachedTenantCode = await _redisCacheService.TryGetWithKeyAsync<string>(indexKey).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(cachedTenantCode))
        {
            // Going through GetClientAsync means an index entry whose client entry has expired
            // reloads the client from the database.
            var cachedClient = await GetClientAsync(cachedTenantCode!).ConfigureAwait(false);
            if (cachedClient != null && MatchesTenantCode(cachedClient, tenantCode) &&
                string.Equals(cachedClient.CRMDetails?.RemoteId, crmRemoteId, StringComparison.Ordinal))
            {
                return cachedClient;
            }
        }

        // Fall back: scan all cached clients for matching CRM RemoteId
        var scannedClient = await ScanClientCacheAsync(
            client => client.CRMDetails?.RemoteId == crmRemoteId).ConfigureAwait(false);

        // A match from another tenant is dropped without caching: asking for tenant "a" when the
        // scanned client belongs to "b" returns null.
        if (scannedClient != null && !MatchesTenantCode(scannedClient, tenantCode))
        {
            return null;
        }

        // Opportunistically index the result for faster lookups
        if (scannedClient != null)
        {
            await UpsertClientAsync(scannedClient).ConfigureAwait(false);
        }

        return scannedClient;
    }

    /// <summary>
    /// Same flow as GetClientByCrmRemoteIdAsync, keyed on CRMDetails.ZitadelSfClientId, with
    /// ordinal comparison in both the check and the scan.
    /// </summary>
    public async Task<Client?> GetClientByZitadelSfClientIdAsync(string zitadelSfClientId,
        string? tenantCode = null)
    {
        if (string.IsNullOrEmpty(zitadelSfClientId))
        {
            throw new ArgumentNullException(nameof(zitadelSfClientId));
        }

        var indexKey = BuildZitadelSfClientIdIndexKey(zitadelSfClientId);
        var cachedTenantCode = await _redisCacheService.TryGetWithKeyAsync<string>(indexKey).ConfigureAwait(false);
        if (!string.IsNullOrEmpty(cachedTenantCode))
        {
            var cachedClient = await GetClientAsync(cachedTenantCode!).ConfigureAwait(false);
            if (cachedClient != null && MatchesTenantCode(cachedClient, tenantCode))
            {
                // Like the CRM remote id path, this confirms the client still carries the
                // requested id, so an index left behind after the id changed is not trusted.
                if (string.Equals(cachedClient.CRMDetails?.ZitadelSfClientId, zitadelSfClientId, StringComparison.Ordinal))
                {
                    return cachedClient;
                }
            }
        }

        // Fall back: scan all cached clients for matching Zitadel-side Salesforce client id.
        var scannedClient = await ScanClientCacheAsync(
            client => string.Equals(client.CRMDetails?.ZitadelSfClientId, zitadelSfClientId, StringComparison.Ordinal))
            .ConfigureAwait(false);

        if (scannedClient != null && !MatchesTenantCode(scannedClient, tenantCode))
        {
            return null;
        }

        if (scannedClient != null)
        {
            await UpsertClientAsync(scannedClient).ConfigureAwait(false);
        }

        return scannedClient;
    }

    /// <summary>
    /// Only scans cached client entries; the database is not consulted and a match is not written
    /// back or indexed.
    /// </summary>
    public async Task<Client?> GetClientByPredicateAsync(Func<Client, bool> predicate)
    {
        var client = await ScanClientCacheAsync(predicate).ConfigureAwait(false);

        if (client == null)
        {
            _logger.LogDebug("Client not found in cache for predicate lookup");
        }

        return client;
    }

    /// <summary>
    /// The returned bool is the result of the main entry write only. Index writes happen only when
    /// both TenantCode and the id are non-empty, and their results are discarded.
    /// </summary>
    public async Task<bool> UpsertClientAsync(Client client)
    {
        if (client == null)
        {
            throw new ArgumentNullException(nameof(client), "object cannot be null.");
        }

        // Stored without the id, one entry per tenant under "Client:{tenant}", where GetClientAsync
        // reads it and the "Client:" scan finds it; the index keys below are written here.
        var result = await _redisCacheService.CacheAsync(client, includeIdInKey: false).ConfigureAwait(false);

        if (!string.IsNullOrEmpty(client.TenantCode))
        {
            var crmRemoteId = client.CRMDetails?.RemoteId;
            if (!string.IsNullOrEmpty(crmRemoteId))
            {
                // The index stores the tenant code rather than the client, so an index hit always
                // re-reads the client entry.
                await _redisCacheService.CacheWithKeyAsync(BuildCrmRemoteIdIndexKey(crmRemoteId), client.TenantCode).ConfigureAwait(false);
            }
        }

        if (!string.IsNullOrEmpty(client.TenantCode))
        {
            var zitadelSfClientId = client.CRMDetails?.ZitadelSfClientId;
            if (!string.IsNullOrEmpty(zitadelSfClientId))
            {
                await _redisCacheService.CacheWithKeyAsync(BuildZitadelSfClientIdIndexKey(zitadelSfClientId), client.TenantCode)
                    .ConfigureAwait(false);
            }
        }

        return result;
    }

    private async Task<Client?> ScanClientCacheAsync(Func<Client, bool> predicate)
    {
        return await _redisCacheService.TryGetWithKeyPrefixAsync(
            ClientKeyPrefix + ":", predicate).ConfigureAwait(false);
    }

    /// <summary>
    /// A null or empty tenantCode matches any client; otherwise the comparison is ordinal, so
    /// "Acme" does not match "acme".
    /// </summary>
    private static bool MatchesTenantCode(Client client, string? tenantCode)
    {
        return string.IsNullOrEmpty(tenantCode) ||
               string.Equals(client.TenantCode, tenantCode, StringComparison.Ordinal);
    }

    private static string BuildCrmRemoteIdIndexKey(string crmRemoteId)
    {
        return $"{ClientIndexPrefix}:CrmRemoteId:{crmRemoteId}";
    }

    /// <summary>
    /// Id "S1" gives "ClientIdx:ZitadelSfClientId:S1"; the middle segment keeps the two indexes
    /// apart even when a CRM remote id and this id are equal.
    /// </summary>
    private static string BuildZitadelSfClientIdIndexKey(string zitadelSfClientId)
    {
        return $"{ClientIndexPrefix}:ZitadelSfClientId:{zitadelSfClientId}";
    }
}
