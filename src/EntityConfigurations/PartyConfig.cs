/*
 * Maps Party for Entity Framework Core: tenant-scoped lookup indexes, enum conversions, length
 * limits, two payloads through the shared conversion helper, and its relationships. Parties form a
 * tree through ParentPartyId. Deleting a party removes its phones and external links with it,
 * while child parties and call logs stay and lose their link to it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Party;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class PartyConfig : IEntityTypeConfiguration<Party>
{
    public void Configure(EntityTypeBuilder<Party> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode })
            .IsUnique(false);
        
        // Each lookup index leads with TenantCode, so searches by name, email or type within one
        // tenant can use it.
        builder.HasIndex(t => new { t.TenantCode, t.DisplayName });
        builder.HasIndex(t => new { t.TenantCode, t.Email });
        builder.HasIndex(t => new { t.TenantCode, t.Type });
        // Indexed alone so the parent relationship below can find a party's children by this
        // column.
        builder.HasIndex(t => t.ParentPartyId);

        builder.Property(t => t.Type)
            .HasEnumConversion<PartyType>();

        builder.Property(t => t.LastCallSentiment)
            .HasEnumConversion<CallSentiment>();

        builder.Property(t => t.DisplayName)
            .HasMaxLength(255)
            .IsRequired();

        builder.Property(t => t.FirstName)
            .HasMaxLength(100);

        builder.Property(t => t.LastName)
            .HasMaxLength(100);

        builder.Property(t => t.JobTitle)
            .HasMaxLength(200);

        builder.Property(t => t.Email)
            .HasMaxLength(255);

        builder.Property(t => t.Title)
            .HasMaxLength(100);

        builder.Property(t => t.WebSite)
            .HasMaxLength(500);

        builder.Property(t => t.PhotoUrl)
            .HasMaxLength(1000);

        builder.Property(t => t.Preferences)
            .HasJsonbClassConversion();

        builder.Property(t => t.Briefings)
            .HasJsonbClassConversion();

        // Navigation properties

        builder.HasOne(t => t.ParentParty)
            .WithMany(t => t.ChildParties)
            .HasForeignKey(t => t.ParentPartyId)
            .OnDelete(DeleteBehavior.SetNull);

        // Cascade: removing a party deletes its phone rows too; the external links below behave
        // the same way.
        builder.HasMany(t => t.Phones)
            .WithOne(t => t.Party)
            .HasForeignKey(t => t.PartyId)
            .OnDelete(DeleteBehavior.Cascade);


        builder.HasMany(t => t.ExternalLinks)
            .WithOne(t => t.Party)
            .HasForeignKey(t => t.PartyId)
            .OnDelete(DeleteBehavior.Cascade);


        // SetNull keeps call history when a party is deleted, clearing PartyId on each log instead
        // of deleting the log.
        builder.HasMany(t => t.CallLogs)
            .WithOne(t => t.Party)
            .HasForeignKey(t => t.PartyId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
