/*
 * Maps MediaAsset for Entity Framework Core: an Id key, length limits and required flags on text
 * columns, enum conversions through the shared extension helper, and three indexes on one tenant,
 * owner and purpose tuple that differ by filter and uniqueness. The last index lets the database
 * refuse a second live default asset for the same owner and purpose.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class MediaAssetConfig
    : IEntityTypeConfiguration<MediaAsset>
{
    public void Configure(EntityTypeBuilder<MediaAsset> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new
        {
            t.TenantCode,
            t.OwnerType,
            t.OwnerId,
            t.Purpose
        });

        // Partial index over active, non-deleted rows only; the filter is raw SQL naming columns
        // directly, so renaming those columns means editing this string.
        builder.HasIndex(t => new
        {
            t.TenantCode,
            t.OwnerType,
            t.OwnerId,
            t.Purpose,
            t.IsActive
        })
        .HasFilter("is_active = true AND is_deleted = false");

        // At most one non-deleted default per tenant, owner type, owner id and purpose: a second
        // row with is_default true for the same tuple fails on insert, but is accepted once the
        // first is soft-deleted or unmarked.
        builder.HasIndex(t => new
        {
            t.TenantCode,
            t.OwnerType,
            t.OwnerId,
            t.Purpose
        }, "ux_media_assets_one_default")
        .IsUnique()
        .HasFilter("is_default = true AND is_deleted = false")
        .HasDatabaseName("ux_media_assets_one_default");

        builder.Property(t => t.Name)
            .HasMaxLength(120)
            .IsRequired();

        builder.Property(t => t.OwnerId)
            .HasMaxLength(128)
            .IsRequired();

        builder.Property(t => t.AudioUrl)
            .HasMaxLength(2048);

        builder.Property(t => t.Message)
            .HasMaxLength(4000);

        builder.Property(t => t.Voice)
            .HasMaxLength(128);

        builder.Property(t => t.Accent)
            .HasMaxLength(128);

        builder.Property(t => t.OwnerType)
            .HasEnumConversion<MediaOwnerType>();

        builder.Property(t => t.Purpose)
            .HasEnumConversion<MediaPurpose>();

        builder.Property(t => t.PlaybackMode)
            .HasEnumConversion<MediaPlaybackMode>();
    }
}
