using Microsoft.Extensions.DependencyInjection;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation;
using CYVITIX.Service.Datastore.Postgres.Services.AuditLogs;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog;
using CYVITIX.Service.Datastore.Postgres.Services.Security;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    /// <summary>
    /// DI registration helpers for CYVITIX data services and repositories.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the v2 repositories and the MediaAsset service.
        /// </summary>
        public static IServiceCollection AddEntityV2Repositories(this IServiceCollection services)
        {
            // Register the string-keyed repository (the caches inject it)
            services.AddScoped(typeof(IEntityRepository<>), typeof(EntityRepository<>));
            // Register V2 repositories
            services.AddScoped(typeof(IEntityV2Repository<>), typeof(EntityV2Repository<>));
            // Open generic registrations resolve any closed repository type per scope.
            services.AddScoped(typeof(IEntityIdentityRepository<>), typeof(EntityIdentityRepository<>));

            // Register MediaAsset service
            services.AddScoped<IMediaAssetService, MediaAssetService>();


            return services;
        }

        /// <summary>
        /// Registers CallActivity services together with the v2 repositories.
        /// </summary>
        public static IServiceCollection AddCallActivityServices(this IServiceCollection services)
        {
            // V2 Repositories
            AddEntityV2Repositories(services);
            // Register CallActivity service
            services.AddScoped<ICallActivityService, CallActivityService>();
            return services;
        }

        /// <summary>
        /// Registers BookmarkFlow services together with the v2 repositories.
        /// </summary>
        public static IServiceCollection AddBookmarkFlowServices(this IServiceCollection services)
        {
            AddEntityV2Repositories(services);
            services.AddScoped<IBookmarkActionService, BookmarkActionService>();
            services.AddScoped<IBookmarkEventService, BookmarkEventService>();
            return services;
        }

        /// <summary>
        /// Registers the Redis caches; the host provides the IRedisDatabase and the
        /// RedisTimeToLiveConfiguration options they take.
        /// </summary>
        public static IServiceCollection AddCacheServices(this IServiceCollection services)
        {
            // CategoryCache is both the category cache and the generic IRedisCacheService
            services.AddScoped<ICategoryCache, CategoryCache>();
            services.AddScoped<IRedisCacheService, CategoryCache>();
            services.AddScoped<IEntityCache, Services.Cache.EntityCache>();
            services.AddScoped<IRedisCacheServiceV2, RedisCacheServiceV2>();
            services.AddScoped<IClientCacheService, ClientCacheService>();
            services.AddScoped<IUserCacheService, UserCacheService>();
            services.AddScoped<IUserRedisCacheService, UserRedisCacheService>();
            services.AddScoped<ITeamsCacheService, TeamsCacheService>();
            services.AddScoped<ITeamsRedisCacheService, TeamsRedisCacheService>();
            services.AddScoped<ITenantCacheService, TenantCacheService>();
            services.AddScoped<ITenantSettingsRedisCacheService, TenantSettingsRedisCacheService>();
            services.AddScoped<ITenantBusinessHourCacheService, TenantBusinessHourCacheService>();
            services.AddScoped<ILicenseCacheService, LicenseCacheService>();
            services.AddScoped<IPromptCacheService, PromptCacheService>();
            services.AddScoped<ICallActivityCacheService, CallActivityCacheService>();
            services.AddScoped<ICallFlowCacheService, CallFlowCacheService>();
            return services;
        }

        /// <summary>
        /// Registers all CYVITIX data services and the v2 repositories.
        /// </summary>
        public static IServiceCollection AddAllCyvitixDataServices(this IServiceCollection services)
        {

            // Register new services and repositories
            AddEntityV2Repositories(services);
            // Register Call Activity services
            AddCallActivityServices(services);
            // Register BookmarkFlow services
            AddBookmarkFlowServices(services);
            // Register the Redis caches
            AddCacheServices(services);
            // Register aggregation, platform details and field encryption services
            services.AddScoped<IAggregationService, AggregationService>();
            services.AddScoped<IUserPlatformService, UserPlatformService>();
            services.AddScoped<IFieldEncryptor, AesGcmFieldEncryptor>();

            return services;
        }
    }
}
