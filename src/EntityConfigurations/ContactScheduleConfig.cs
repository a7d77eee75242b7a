/*
 * Maps ContactSchedule for Entity Framework Core, with an Id key, a non-unique lookup index,
 * ScheduledSlots held in one converted column, and two relationships. Every schedule must belong
 * to a Contact, while its link to a User is optional.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Time;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ContactScheduleConfig : IEntityTypeConfiguration<ContactSchedule>
{
    public void Configure(EntityTypeBuilder<ContactSchedule> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode, t.ContactId, t.UserId }).IsUnique(false);

        // The string-keyed dictionary of Timeslot values is mapped as a single property through
        // the conversion extension, not as a related table.
        builder.Property(t => t.ScheduledSlots)
            .HasJsonbClassConversion<Dictionary<string, Timeslot>>();


        // Contact relationship
        builder.HasOne(t => t.Contact)
            .WithMany(t => t.ContactSchedules)
            .HasForeignKey(t => t.ContactId)
            .IsRequired();


        // User relationship (nullable)
        builder.HasOne(t => t.User)
            .WithMany(t => t.ContactSchedules)
            .HasForeignKey(t => t.UserId);
    }
}
