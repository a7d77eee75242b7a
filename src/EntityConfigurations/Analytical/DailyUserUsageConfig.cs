/*
 * Maps daily user usage with one row per tenant, user and date. It indexes the date, the tenant
 * with the user, and the tenant alone.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyUserUsageConfig : IEntityTypeConfiguration<DailyUserUsage>
{
    public void Configure(EntityTypeBuilder<DailyUserUsage> builder)
    {
        builder.HasKey(t => t.Id);

        // Saving a duplicate tenant, user and date fails.
        builder.HasIndex(t => new { t.TenantCode, t.UserId, t.Date }).IsUnique();
        builder.HasIndex(t => t.Date);
        builder.HasIndex(t => new { t.TenantCode, t.UserId });
        builder.HasIndex(t => t.TenantCode);
    }
}
