/*
 * Configures CallEvent's key, a composite lookup index, its links to Campaign, Contact and User,
 * and value conversions for two structured properties and three enum properties.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;
/// <summary>
/// With no ToTable call here, the table name comes from EF Core's naming conventions.
/// </summary>
public class CallEventConfig : IEntityTypeConfiguration<CallEvent>
{
    public void Configure(EntityTypeBuilder<CallEvent> builder)
    {
        builder.HasKey(t => t.Id);

        // IsUnique(false) keeps this index non-unique, so rows sharing every listed value are
        // accepted.
        builder.HasIndex(t => new
        {
            t.Id,
            t.TenantCode,
            t.RemoteId,
            t.UserId,
            t.CampaignId,
            t.ContactId
        }).IsUnique(false);

        // Each of these three relationships sets up a foreign key whose inverse collection is
        // CallEvents on the related entity; whether the link is optional follows each key
        // property's nullability.
        builder.HasOne(t => t.Campaign)
            .WithMany(t => t.CallEvents)
            .HasForeignKey(t => t.CampaignId);

        builder.HasOne(t => t.Contact)
            .WithMany(t => t.CallEvents)
            .HasForeignKey(t => t.ContactId);

        builder.HasOne(t => t.User)
            .WithMany(t => t.CallEvents)
            .HasForeignKey(t => t.UserId);

        // HasJsonbClassConversion is a project extension from the Extensions namespace, applied to
        // Outcomes and Interactions alike.
        builder.Property(t => t.Outcomes).HasJsonbClassConversion();
        builder.Property(t => t.Interactions).HasJsonbClassConversion();
        // The same HasEnumConversion call with the same argument is used for all three enum
        // properties.
        builder.Property(t => t.OccurenceType).HasEnumConversion(55);
        builder.Property(t => t.DataSource).HasEnumConversion(55);
        builder.Property(t => t.ScheduleType).HasEnumConversion(55);
    }
}
