/*
 * Runs the database migration for CyvitixDbContext at startup, but only when the EnableMigration
 * connection-string entry turns it on. The work happens inside a temporary DI scope. Failures are
 * logged and rethrown to the caller. A disabled flag only logs a warning.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StackExchange.Redis;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class HostExtensions
    {
        public static IHost MigrateCyvitixDbContext(this IHost webHost)
        {
            // The scope owns the services resolved from it and disposes them when the block ends.
            using (var scope = webHost.Services.CreateScope())
            {
                var services = scope.ServiceProvider;

                var logger = services.GetRequiredService<ILogger<CyvitixDbContext>>();
                var context = services.GetRequiredService<CyvitixDbContext>();
                
                var enableMigration = services.GetRequiredService<IConfiguration>().GetConnectionString("EnableMigration");
                // This is an exact, case-sensitive match, so "true", "TRUE" or a missing entry
                // (null) all skip migration.
                if (enableMigration == "True")
                {
                    try
                    {
                        logger.LogInformation("Starting database migration");
                        context.MigrateDb();
                        logger.LogInformation("Database migration completed");
                    }
                    catch(Exception e)
                    {
                        logger.LogError(e, "An error occurred while migrating the database");
                        // Rethrowing after logging means a failed migration is not silently
                        // swallowed by the startup code.
                        throw;
                    }
                }
                else
                {
                    logger.LogWarning("Migration skipped the database, EnableMigration : false");
                }
               
            }

            return webHost;
        }
    }
}
