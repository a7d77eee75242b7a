using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

/// <summary>
/// Cache service for Client entities.
/// Each tenant has exactly one Client record, so we use a fixed cache key.
/// </summary>
public interface IClientCacheService
{
    /// <summary>
    /// Gets the cached client for a tenant.
    /// Returns null if client doesn't exist in cache.
    /// </summary>
    Task<Client?> GetClientAsync(string tenantCode);

    /// <summary>
    /// Gets the cached client by CRM remote ID (HubSpot, Salesforce, etc.) within a tenant.
    /// Returns null if not found.
    /// </summary>
    Task<Client?> GetClientByCrmRemoteIdAsync(string crmRemoteId, string? tenantCode = null);

    /// <summary>
    /// Gets the cached client by Zitadel Salesforce client ID within a tenant.
    /// Returns null if not found.
    /// </summary>
    Task<Client?> GetClientByZitadelSfClientIdAsync(string zitadelSfClientId, string? tenantCode = null);

    /// <summary>
    /// Gets the first cached client matching the predicate.
    /// Returns null if not found.
    /// </summary>
    Task<Client?> GetClientByPredicateAsync(Func<Client, bool> predicate);

    /// <summary>
    /// Caches a client for a tenant.
    /// </summary>
    Task<bool> UpsertClientAsync(Client client);
}
