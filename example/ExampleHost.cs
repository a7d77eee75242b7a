/*
 * Registers what a host needs for the data store in one chained call: the Postgres DbContext, a
 * Redis client that serialises with Newtonsoft and its database handle, cache lifetimes, the data
 * services and security options, all read from the host configuration.
 */
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Services.Security;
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
        // Reads ConnectionStrings:Postgres. The snake-case convention maps a property such as
        // CallDuration to a column call_duration, so raw SQL must use that form.
        builder.Services.AddDbContext<CyvitixDbContext>(options => options
            .UseNpgsql(builder.Configuration.GetConnectionString("Postgres"))
            .UseSnakeCaseNamingConvention());

        // The Redis client the caches take (IRedisDatabase), storing values as Newtonsoft JSON,
        // and the caches' lifetimes.
        builder.Services.AddSingleton<ISerializer, NewtonsoftSerializer>();
        // The factory is built on first resolution, so the serializer and logger factory are taken
        // from the container at that point. Only one Redis configuration is given.
        builder.Services.AddSingleton<IRedisClientFactory>(sp => new RedisClientFactory(
            new[] { new RedisConfiguration { ConnectionString = builder.Configuration.GetConnectionString("Redis") } },
            sp.GetService<ILoggerFactory>(), sp.GetRequiredService<ISerializer>()));
        builder.Services.AddSingleton(sp => sp.GetRequiredService<IRedisClientFactory>().GetDefaultRedisDatabase());
        // Bound from the configuration section named exactly RedisTimeToLiveConfiguration.
        builder.Services.Configure<RedisTimeToLiveConfiguration>(builder.Configuration.GetSection(nameof(RedisTimeToLiveConfiguration)));
        builder.Services.AddAllCyvitixDataServices();
        builder.Services.AddHttpContextAccessor();
        builder.Services.Configure<SecurityOptions>(builder.Configuration.GetSection(SecurityOptions.SectionName));
        return builder;
    }
}
