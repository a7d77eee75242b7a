/*
 * Maps daily team usage rows, allowing one row per tenant, team and date, and indexes date and
 * tenant for lookups.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyTeamUsageConfig : IEntityTypeConfiguration<DailyTeamUsage>
{
    public void Configure(EntityTypeBuilder<DailyTeamUsage> builder)
    {
        builder.HasKey(t => t.Id);

        // Saving a second row for the same tenant, team and date fails.
        builder.HasIndex(t => new { t.TenantCode, t.TeamId, t.Date }).IsUnique();
        builder.HasIndex(t => t.Date);
        builder.HasIndex(t => new { t.TenantCode, t.TeamId });
        builder.HasIndex(t => t.TenantCode);
    }
}
