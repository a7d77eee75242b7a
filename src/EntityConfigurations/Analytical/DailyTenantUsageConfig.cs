/*
 * Maps daily tenant usage with one row per tenant and date, indexes on date and tenant, and one
 * jsonb column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyTenantUsageConfig : IEntityTypeConfiguration<DailyTenantUsage>
{
    public void Configure(EntityTypeBuilder<DailyTenantUsage> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.TenantCode, t.Date }).IsUnique();
        builder.HasIndex(t => t.Date);
        builder.HasIndex(t => t.TenantCode);

        // InternationalCallCountries is stored as a Postgres jsonb column rather than plain text.
        builder.Property(t => t.InternationalCallCountries).HasColumnType("jsonb");
    }
}
