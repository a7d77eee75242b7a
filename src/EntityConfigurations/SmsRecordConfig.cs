/*
 * Maps SmsRecord with Id as the key and links each record to a user, a team and a contact, each of
 * which lists its records back. CRM info and delivery status are converted through project
 * extensions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class SmsRecordConfig : IEntityTypeConfiguration<SmsRecord>
{
    public void Configure(EntityTypeBuilder<SmsRecord> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode })
               .IsUnique(false);
        
        // None of these three links sets OnDelete, so EF picks the delete behavior from whether
        // each foreign key property is nullable.
        builder.HasOne(t => t.User)
               .WithMany(t => t.SmsRecords)
               .HasForeignKey(t => t.UserId);
        
        builder.HasOne(t => t.Team)
               .WithMany(t => t.SmsRecords)
               .HasForeignKey(t => t.TeamId);
        
        builder.HasOne(t => t.Contact)
               .WithMany(t => t.SmsRecords)
               .HasForeignKey(t => t.ContactId);

        builder.Property(t => t.CrmInfo)
               .HasJsonbClassConversion();
        
        builder.Property(t => t.DeliveryStatus)
               .HasEnumConversion(55);
    }
}
