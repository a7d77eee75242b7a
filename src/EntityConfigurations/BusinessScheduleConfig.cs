/*
 * Maps the BusinessSchedule entity to the business_schedules table through EF Core's fluent API,
 * with Id as the key and length limits plus NOT NULL on its four text columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class BusinessScheduleConfig : IEntityTypeConfiguration<BusinessSchedule>
{
    public void Configure(EntityTypeBuilder<BusinessSchedule> builder)
    {
        builder.ToTable("business_schedules");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.OwnerType).HasMaxLength(32).IsRequired();
        builder.Property(t => t.OwnerId).HasMaxLength(128).IsRequired();
        builder.Property(t => t.Name).HasMaxLength(200).IsRequired();
        builder.Property(t => t.TimeZone).HasMaxLength(64).IsRequired();

        // The composite index leads with TenantCode, so it also serves tenant-only lookups; being
        // non-unique, it lets one owner hold several schedules.
        builder.HasIndex(t => new { t.TenantCode, t.OwnerType, t.OwnerId });
    }
}
