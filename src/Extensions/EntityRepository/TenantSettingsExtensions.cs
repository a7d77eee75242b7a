/*
 * Reads a tenant's TenantSettings through an IEntityRepository. One overload queries the database
 * directly and the other tries an IEntityCache first. Both return null for a null or empty tenant
 * code without touching the cache or the database. The cached overload looks the settings up with
 * the tenant code as both the tenant and the item key. On a miss it returns the database result
 * directly, and nothing in these methods writes settings to the cache.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;
using CYVITIX.Service.Datastore.Postgres.Models.Guardian;
using System.Threading;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.EntityRepository
{
    public static class TenantSettingsExtensions
    {
        /// <summary>
        /// Retrieves a TenantSettings document from the database
        /// </summary>
        /// <param name="operations"></param>
        /// <param name="tenantCode"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static Task<TenantSettings> GetByTenantCodeAsync(this IEntityRepository<TenantSettings> operations,
                                                  string tenantCode,
                                                  CancellationToken cancellationToken = default)
        {
            // A null or empty code yields an already completed task holding null, so no query is
            // issued.
            if (string.IsNullOrEmpty(tenantCode))
            {
                // for backward compatibility,
                return Task.FromResult<TenantSettings>(null);
            }

            // The repository task is handed back unawaited; its result is the first settings row
            // whose TenantCode matches, or null.
            return operations
                     .GetFirstOrDefaultAsync(t => t.TenantCode == tenantCode, cancellationToken);
        }

        /// <summary>
        /// First attempt to load the tenant settings from cache. Then, if not present, fetch from database.
        /// </summary>
        /// <param name="operations"></param>
        /// <param name="cache"></param>
        /// <param name="tenantCode"></param>
        /// <param name="logger"></param>
        /// <param name="timeToLive"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static async Task<TenantSettings> GetByTenantCodeAsync(this IEntityRepository<TenantSettings> operations,
                                                        IEntityCache cache,
                                                        string tenantCode,
                                                        ILogger logger,
                                                        TimeSpan? timeToLive = null,
                                                        CancellationToken cancellationToken = default)
        {
            // Same guard as the uncached overload, awaited so the async method returns null.
            if (string.IsNullOrEmpty(tenantCode))
            {
                // for backward compatibility,
                return await Task.FromResult<TenantSettings>(null).ConfigureAwait(false);
            }

            logger.LogInformation("Attempting to get tenant settings from cache for tenant '{tenantCode}'", tenantCode);

            // fetch from cache
            var tenantSettings = await cache.TryGetAsync<TenantSettings>(tenantCode, tenantCode).ConfigureAwait(false);

            // A null from the cache counts as a miss; there is no separate found flag.
            if (tenantSettings == null)
            {
                logger.LogInformation("Tenant settings not found in document cache for tenant '{tenantCode}'", tenantCode);

                // Same filter as the uncached overload; the row found is returned but not stored
                // in the cache here.
                tenantSettings = await operations.GetFirstOrDefaultAsync(t => t.TenantCode == tenantCode,
                                                                          cancellationToken).ConfigureAwait(false);
            }

            // Null when neither the cache nor the database holds settings for the tenant.
            return tenantSettings;
        }
    }
}
