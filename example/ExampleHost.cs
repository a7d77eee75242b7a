using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Services.Security;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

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
        builder.Services.AddAllCyvitixDataServices();
        builder.Services.AddHttpContextAccessor();
        builder.Services.Configure<SecurityOptions>(builder.Configuration.GetSection(SecurityOptions.SectionName));
        return builder;
    }
}
