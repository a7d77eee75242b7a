/*
 * Maps BusinessSchedulePeriod to business_schedule_periods, keyed by Id, with day and time values
 * kept as required length-limited text rather than native date or time types.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class BusinessSchedulePeriodConfig : IEntityTypeConfiguration<BusinessSchedulePeriod>
{
    public void Configure(EntityTypeBuilder<BusinessSchedulePeriod> builder)
    {
        builder.ToTable("business_schedule_periods");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.DayOfWeek).HasMaxLength(32).IsRequired();
        builder.Property(t => t.StartTime).HasMaxLength(16).IsRequired();
        builder.Property(t => t.EndTime).HasMaxLength(16).IsRequired();

        // Indexed by ScheduleId alone so all periods of one schedule can be fetched together.
        builder.HasIndex(t => t.ScheduleId);
    }
}
