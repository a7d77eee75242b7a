/*
 * Maps TenantBusinessHour to the tenant_business_hours table. Each row holds one day of the week
 * for a tenant, and its day, start time and end time are all required.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Table <c>tenant_business_hours</c>.
/// </summary>
public class TenantBusinessHourConfig : IEntityTypeConfiguration<TenantBusinessHour>
{
    public void Configure(EntityTypeBuilder<TenantBusinessHour> builder)
    {
        builder.ToTable("tenant_business_hours");

        builder.HasKey(t => t.Id);

        // This allows at most one row per tenant per day. For example, a second row with the same
        // TenantCode and DayOfTheWeek fails when saved.
        builder.HasIndex(t => new { t.TenantCode, t.DayOfTheWeek })
            .IsUnique();

        builder.Property(t => t.DayOfTheWeek).HasMaxLength(32).IsRequired();
        builder.Property(t => t.StartTime).HasMaxLength(16).IsRequired();
        builder.Property(t => t.EndTime).HasMaxLength(16).IsRequired();
    }
}
