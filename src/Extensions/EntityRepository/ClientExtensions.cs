/*
 * Resolves a Client record either from a request URL or from a tenant code, through extension
 * methods on the client repository. The URL path reduces the address to scheme and host, swaps
 * port-3000 addresses for a fixed environment address, and then queries non-deleted clients by
 * application URL. The tenant-code path tries the entity cache first and falls back to the
 * repository only on a miss. Both paths turn a missing client, or one matching the placeholder
 * client, into null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.EntityRepository;

public static class ClientExtensions
{
    /// <summary>
    /// Maps an environment name, or the host when no environment is given, to the base address used
    /// in place of a port-3000 URL; "localhost" maps to the same address as "qa".
    /// </summary>
    private static readonly Dictionary<string, string> DebugUrls = new()
    {
        { "dev", "https://dev.portal.example"      },
        { "st", "https://staging.portal.example"   },
        { "qa", "https://qa.portal.example"        },
        { "localhost", "https://qa.portal.example" }
    };

    /// <summary>
    /// Placeholder recognised by IsNullClient through its Name and TenantCode; a stored or cached
    /// record carrying both of these values is reported to callers as not found.
    /// </summary>
    private static readonly Client _nullClient =
        new Client
        {
            TenantCode = "_nullClient",
            Name       = "_nullClient"
        };

    #region IClient Repository Extensions

    /// <summary>
    ///     Finds the client for the given URL.
    /// </summary>
    /// <param name="clientDbRepository">The client database repository.</param>
    /// <param name="cache">The cache.</param>
    /// <param name="url">The URL.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="timeToLive">The time to live.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="env">The environment.</param>
    /// <returns> Null if not found.</returns>
    public static async Task<Client> GetClientForUrlAsync(this IEntityRepository<Client> clientDbRepository,
                                                          IEntityCache                   cache,
                                                          string                         url,
                                                          string                         env,
                                                          ILogger                        logger,
                                                          TimeSpan?                      timeToLive        = null,
                                                          CancellationToken              cancellationToken = default)
    {
        // Null, relative or unparsable input returns null before any cache or database access.
        if (!Uri.TryCreate(url, UriKind.Absolute, out var urlUri))
            return null;

        if (urlUri.Port == 3000)
        {
            var cleaned_env = urlUri.Host;
            if (!string.IsNullOrEmpty(env))
                cleaned_env = env;

            if (DebugUrls.TryGetValue(cleaned_env, out var value))
                urlUri      = new Uri(value);
        }

        Client client;

        var key = $"{urlUri.Scheme}://{urlUri.Host}";
        client = await clientDbRepository.GetFirstOrDefaultAsync(t => t.ApplicationUrl == key && t.IsDeleted == false, cancellationToken)
                                         .ConfigureAwait(false);

        return IsNullClient(client) ? null : client;
    }

    /// <summary>
    ///     Looks in the cache for the client with the given tenant code, then fetches from the DB.
    /// </summary>
    /// <param name="clientDbRepository">The client database repository.</param>
    /// <param name="entityCache">The cache.</param>
    /// <param name="tenantCode">The tenant code.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="timeToLive">The time to live.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns> The client instance.</returns>
    public static async Task<Client> GetClientAsync(this IEntityRepository<Client> clientDbRepository,
                                                    IEntityCache                   entityCache,
                                                    string                         tenantCode,
                                                    ILogger                        logger,
                                                    TimeSpan?                      timeToLive        = null,
                                                    CancellationToken              cancellationToken = default)
    {
        // The tenant code is the only key passed to the cache, and a null result sends the lookup
        // on to the database.
        var client = await entityCache
                          .TryGetAsync<Client>(tenantCode)
                          .ConfigureAwait(false)
                     ?? null;

        if (client == null)
        {
            logger.LogInformation("Client with tenant code '{tc}' not found in cache. Attempting to fetch data from database",
                                  tenantCode);

            // Soft-deleted clients are excluded, and the fetched client is returned without being
            // stored in the cache.
            client = await clientDbRepository.GetFirstOrDefaultAsync(t => t.TenantCode == tenantCode && t.IsDeleted == false, cancellationToken)
                                             .ConfigureAwait(false);
        }

        // A cached placeholder and a missing row both come back as null.
        return IsNullClient(client) ? null : client;
    }


    /// <summary>
    /// Both Name and TenantCode must equal the placeholder's; a client matching only one of them is
    /// treated as real.
    /// </summary>
    private static bool IsNullClient(Client client)
    {
        if (client == null)
            return true;
        return client.Name == _nullClient.Name && client.TenantCode == _nullClient.TenantCode;
    }

    #endregion IClient Repository Extensions
}
