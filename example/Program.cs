/*
 * Builds the data-store host, calls MigrateCyvitixDbContext on it once and logs; the host is never
 * run, so the process then exits.
 */
using CYVITIX.Service.Datastore.Postgres.Extensions;
using Example;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

// The content root is set to the binary's folder, so appsettings load regardless of the working
// directory.
var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.AddDatastore();

using var host = builder.Build();
var logger = host.Services.GetRequiredService<ILogger<Program>>();

host.MigrateCyvitixDbContext();

logger.LogInformation("Example finished");
