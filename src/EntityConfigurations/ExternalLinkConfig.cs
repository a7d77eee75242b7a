/*
 * Maps ExternalLink for Entity Framework Core. A unique index keeps one link per tenant, system
 * type and external id, and further indexes serve lookups by party, sync status and entity type.
 * The sync-status and entity-type indexes lead with TenantCode. They help filters on the tenant
 * alone or on the tenant plus the second column, but not on the second column by itself.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ExternalLinkConfig : IEntityTypeConfiguration<ExternalLink>
{
    public void Configure(EntityTypeBuilder<ExternalLink> builder)
    {
        builder.HasKey(t => t.Id);

        // This index is non-unique. The uniqueness rule comes from the tenant, system type and
        // external id index below. A second row with the same three values fails on save, while
        // the same external id under another system type or tenant is allowed.
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        // Configure unique constraint for external entity mapping
        builder.HasIndex(t => new { t.TenantCode, t.SystemType, t.ExternalEntityId })
            .IsUnique(true);

        // Configure index for easier lookup by PartyId
        builder.HasIndex(t => t.PartyId);

        // Configure index for sync status queries
        builder.HasIndex(t => new { t.TenantCode, t.SyncStatus });

        // Configure index for entity type queries
        builder.HasIndex(t => new { t.TenantCode, t.EntityType });

        builder.Property(t => t.SystemType)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(t => t.ExternalEntityId)
            .HasMaxLength(255)
            .IsRequired();

        builder.Property(t => t.EntityType)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(t => t.SyncStatus)
            .HasEnumConversion(StringLength.Smart);

        // Error text longer than 1000 characters exceeds the column limit and is rejected when
        // saved.
        builder.Property(t => t.LastSyncError)
            .HasMaxLength(1000);

        builder.Property(t => t.MetaData)
            .HasJsonbClassConversion();
    }
}
