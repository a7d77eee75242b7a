/*
 * Maps EmailRecord for Entity Framework Core. Each email links to a User and optionally to a Team.
 * The To, Cc and Bcc recipient lists are held as converted columns. Provider, body type, status
 * and direction all go through the same enum conversion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class EmailRecordConfig : IEntityTypeConfiguration<EmailRecord>
{
    public void Configure(EntityTypeBuilder<EmailRecord> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.HasOne(t => t.User)
            .WithMany(u => u.Emails)
            .HasForeignKey(t => t.UserId);

        // The Team link is explicitly optional, so TeamId may stay null. The User link above has
        // no such call, so whether it is optional follows the nullability of UserId.
        builder.HasOne(t => t.Team)
            .WithMany(t => t.Emails)
            .HasForeignKey(t => t.TeamId)
            .IsRequired(false);

        builder.Property(e => e.ToAddress)
            .HasJsonbClassConversion();

        builder.Property(e => e.ToCc)
            .HasJsonbClassConversion();

        builder.Property(e => e.ToBcc)
            .HasJsonbClassConversion();

        builder.Property(e => e.Provider)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(e => e.BodyType)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(e => e.Status)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(e => e.EmailDirection)
            .HasEnumConversion(StringLength.Smart);
    }
}
