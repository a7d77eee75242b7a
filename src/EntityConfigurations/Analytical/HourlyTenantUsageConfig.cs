/*
 * Maps hourly tenant usage, allowing one row per tenant, date and hour, with indexes for date and
 * tenant-date lookups.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class HourlyTenantUsageConfig : IEntityTypeConfiguration<HourlyTenantUsage>
{
    public void Configure(EntityTypeBuilder<HourlyTenantUsage> builder)
    {
        builder.HasKey(t => t.Id);

        // Hour is part of the uniqueness, so each tenant's date holds one row per hour.
        builder.HasIndex(t => new { t.TenantCode, t.Date, t.Hour }).IsUnique();
        builder.HasIndex(t => t.Date);
        builder.HasIndex(t => new { t.TenantCode, t.Date });
    }
}
