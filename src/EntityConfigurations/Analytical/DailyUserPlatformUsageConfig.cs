/*
 * Maps per-user daily platform usage broken down by action key, with one row per tenant, user,
 * date and action.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyUserPlatformUsageConfig : IEntityTypeConfiguration<DailyUserPlatformUsage>
{
    public void Configure(EntityTypeBuilder<DailyUserPlatformUsage> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.TenantCode, t.UserId, t.Date, t.ActionKey }).IsUnique();
        builder.HasIndex(t => t.Date);
        builder.HasIndex(t => new { t.TenantCode, t.UserId });

        // Both columns are limited to 100 characters, and the database rejects longer values on
        // save.
        builder.Property(t => t.UserId).HasMaxLength(100);
        builder.Property(t => t.ActionKey).HasMaxLength(100);
    }
}
