using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StackExchange.Redis.Extensions.Core;
using StackExchange.Redis.Extensions.Core.Abstractions;
using StackExchange.Redis.Extensions.Core.Configuration;
using StackExchange.Redis.Extensions.Core.Implementations;
using StackExchange.Redis.Extensions.Newtonsoft;

namespace Example;

/// <summary>
/// The host's part: what a service that uses the data store registers at startup.
/// </summary>
public static class ExampleHost
{
    public static HostApplicationBuilder AddDatastore(this HostApplicationBuilder builder)
    {
        builder.Services.AddDbContext<CyvitixDbContext>(options => options
            .UseNpgsql(builder.Configuration.GetConnectionString("Postgres"))
            .UseSnakeCaseNamingConvention());

        // The Redis client the caches take (IRedisDatabase), storing values as Newtonsoft JSON,
        // and the caches' lifetimes.
        builder.Services.AddSingleton<ISerializer, NewtonsoftSerializer>();
        builder.Services.AddSingleton<IRedisClientFactory>(sp => new RedisClientFactory(
            new[] { new RedisConfiguration { ConnectionString = builder.Configuration.GetConnectionString("Redis") } },
            sp.GetService<ILoggerFactory>(), sp.GetRequiredService<ISerializer>()));
        builder.Services.AddSingleton(sp => sp.GetRequiredService<IRedisClientFactory>().GetDefaultRedisDatabase());
        builder.Services.Configure<RedisTimeToLiveConfiguration>(builder.Configuration.GetSection(nameof(RedisTimeToLiveConfiguration)));
        // TEMPORARY until the library's service registration is in the build
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IRedisCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.CategoryCache>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ICategoryCache, CYVITIX.Service.Datastore.Postgres.Services.Cache.CategoryCache>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IEntityCache, CYVITIX.Service.Datastore.Postgres.Services.Cache.EntityCache>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IRedisCacheServiceV2, CYVITIX.Service.Datastore.Postgres.Services.Cache.RedisCacheServiceV2>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ICallActivityCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.CallActivityCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ITenantSettingsRedisCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.TenantSettingsRedisCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IClientCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.ClientCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IUserCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.UserCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IUserRedisCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.UserRedisCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ITeamsCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.TeamsCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ITeamsRedisCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.TeamsRedisCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ITenantCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.TenantCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ITenantBusinessHourCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.TenantBusinessHourCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.ILicenseCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.LicenseCacheService>();
        builder.Services.AddScoped<CYVITIX.Service.Datastore.Postgres.Services.Cache.IPromptCacheService, CYVITIX.Service.Datastore.Postgres.Services.Cache.PromptCacheService>();
        return builder;
    }
}
