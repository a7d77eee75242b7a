/*
 * Maps PartyPhone for Entity Framework Core, with an index by party for loading a party's numbers
 * and a uniqueness rule on who created each number.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class PartyPhoneConfig
    : IEntityTypeConfiguration<PartyPhone>
{
    public void Configure(EntityTypeBuilder<PartyPhone> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode })
            .IsUnique(false);

        // Unique per creator, not per party: if one CreatedBy value adds +15550100 under two
        // different parties, the second insert fails.
        builder.HasIndex(t => new { t.CreatedBy, t.PhoneE164 })
            .IsUnique();

        builder.HasIndex(t => t.PartyId);

        builder.Property(t => t.PhoneE164)
            .HasMaxLength(20)
            .IsRequired();

        builder.Property(t => t.Label)
            .HasMaxLength(100);

        builder.Property(t => t.PhoneType)
            .HasEnumConversion<PhoneNumberType>();
    }
}
