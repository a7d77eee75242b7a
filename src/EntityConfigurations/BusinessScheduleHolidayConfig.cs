/*
 * Maps BusinessScheduleHoliday to business_schedule_holidays, keyed by Id, with a required name
 * and time columns capped at 16 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class BusinessScheduleHolidayConfig : IEntityTypeConfiguration<BusinessScheduleHoliday>
{
    public void Configure(EntityTypeBuilder<BusinessScheduleHoliday> builder)
    {
        builder.ToTable("business_schedule_holidays");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.Name).HasMaxLength(200).IsRequired();
        // Neither time column calls IsRequired, so their nullability follows the properties'
        // declared types.
        builder.Property(t => t.StartTime).HasMaxLength(16);
        builder.Property(t => t.EndTime).HasMaxLength(16);

        // The index is not unique, so the same schedule may store more than one row for a single
        // date.
        builder.HasIndex(t => new { t.ScheduleId, t.HolidayDate });
    }
}
