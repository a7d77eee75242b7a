using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class ClientDbOperationsExtensions
    {
        /// <summary>
        /// Host or environment names mapped to fixed application addresses, used only for requests
        /// on port 3000.
        /// </summary>
        private static readonly Dictionary<string, string> DebugUrls = new Dictionary<string, string>
        {
            { "dev", "https://dev.app.example" },
            { "st", "https://staging.app.example" },
            { "qa", "https://qa.app.example" },
            { "localhost", "https://dev.app.example" }, //Note: Just used for debugging in dev space,
        };

        /// <summary>
        /// Marker record; a cached or stored client matching both its name and tenant code is
        /// reported to callers as null.
        /// </summary>
        private static readonly Client _nullClient = new Client()
        {
            TenantCode = "_nullClient",
            Name = "_nullClient"
        };

        /// <summary>
        /// Boilerplate code to fetch data from the cache as well as from the database if not found in the cache.
        /// </summary>
        /// <param name="clientDbOperations"></param>
        /// <param name="_redisCacheV2"></param>
        /// <param name="logger"></param>
        /// <param name="url"></param>
        /// <param name="env"></param>
        /// <param name="timeToLive"></param>
        /// <returns></returns>
        public static async Task<Client> GetClientForUrlAsync(
           this IEntityRepository<Client> clientDbOperations,
           IRedisCacheServiceV2 _redisCacheV2,
           string url,
           string env,
           ILogger logger,
           TimeSpan? timeToLive = null,
           CancellationToken cancellationToken = default)
        {

            // A relative or malformed url returns null before any cache or database work.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri appUri))
            {
                // unable to parse the url
                return null;
            }

            // special case - if the url contains port 3000, replace the host portion with the dev url.
            if (appUri.Port == 3000)
            {
                var host = appUri.Host;

                if (!string.IsNullOrEmpty(env))
                {
                    // A non-empty env takes the place of the request host when picking from
                    // DebugUrls, so "qa" on port 3000 maps to the qa address whatever the host
                    // was.
                    host = env;
                }

                if (DebugUrls.TryGetValue(host, out var debugUrl))
                {
                    appUri = new Uri(debugUrl);
                }
            }

            var appUrl = $"{appUri.Scheme}://{appUri.Host}";


            // All clients share one key built from the type only, and single items within it are
            // matched by a predicate.
            var clientCacheKey = _redisCacheV2.BuildKeyByTypeOnly<Client>();

            logger.LogInformation($"Attempting to get client from cache with key '{clientCacheKey}', URL: '{appUrl}' for env: {env}");
            var client = await _redisCacheV2.GetItemAsync<Client>(clientCacheKey, cl => cl.ApplicationUrl == appUrl).ConfigureAwait(false);

            if (client == null)
            {
                logger.LogInformation("Client with '{clientKey}' not found in cache. Attempting to fetch data from database", appUrl);

                client = await clientDbOperations.GetFirstOrDefaultAsync(
                    client => !client.IsDeleted && client.ApplicationUrl == appUrl,
                    cancellationToken).ConfigureAwait(false);
            }

            if (client != null)
            {
                // Any existing match is deleted before the add, so a cache hit is written back too
                // and one entry per address is kept.
                await _redisCacheV2.DeleteItemByIdAsync<Client>(clientCacheKey, cl => cl.ApplicationUrl == appUrl).ConfigureAwait(false);
                logger.LogInformation("Caching client with key '{clientKey}'", appUrl);
                await _redisCacheV2.SetItemAsync(clientCacheKey, client).ConfigureAwait(false);
            }

            return IsNullClient(client) == true ? null : client;
        }

        /// <summary>
        /// Reduce the number of database calls by using Redis as Primary Cache and Postgres SQL as Secondary
        /// </summary>
        /// <returns></returns>
        public static async Task<Client> GetClientAsync(
           this IEntityRepository<Client> clientDbOperations,
           IRedisCacheServiceV2 _redisCacheV2,
           string tenantCode,
           ILogger logger,
           TimeSpan? timeToLive = null,
           CancellationToken cancellationToken = default)
        {
            logger.LogInformation("Attempting to get client from cache with tenantCode '{tc}'", tenantCode);

            var clientCacheKey = _redisCacheV2.BuildKeyByTypeOnly<Client>();

            // attempt to fetch the client from cache
            var client = await _redisCacheV2.GetItemAsync<Client>(clientCacheKey, cl => cl.TenantCode == tenantCode).ConfigureAwait(false);

            if (client == null)
            {
                logger.LogInformation(
                    "Client with tenant code '{tc}' not found in cache. Attempting to fetch data from database",
                    tenantCode);

                // no client found in cache, fetch from db using entity repository
                client = await clientDbOperations.GetFirstOrDefaultByTenantCodeAsync(
                    tenantCode,
                    cancellationToken).ConfigureAwait(false);
            }

            if (client != null)
            {
                logger.LogInformation("Caching client with tenantcode '{tc}'", tenantCode);
                // Same delete-then-add as the url lookup, matched on tenant code here, so repeated
                // calls do not pile up copies.
                await _redisCacheV2.DeleteItemByIdAsync<Client>(clientCacheKey, cl => cl.TenantCode == tenantCode).ConfigureAwait(false);
                await _redisCacheV2.SetItemAsync(clientCacheKey, client).ConfigureAwait(false);
            }

            return IsNullClient(client) == true ? null : client;
        }

        /// <summary>
        /// Returns true if client is missing or a null client; false if not
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        private static bool IsNullClient(Client client) =>
                   client == null || (client.Name == _nullClient.Name && client.TenantCode == _nullClient.TenantCode);
    }
}
