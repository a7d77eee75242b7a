/*
 * Maps PbxObject to the pbx_objects table for Entity Framework Core, keyed by a string PbxId
 * rather than a generated number. Objects form a tree through ParentId, and indexes support
 * lookups by tenant and type, by PBX tenant, type and short code, and by the Uam reference pair.
 * Deleting a parent clears ParentId on its children instead of deleting them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class PbxObjectConfig : IEntityTypeConfiguration<PbxObject>
{
    public void Configure(EntityTypeBuilder<PbxObject> builder)
    {
        builder.ToTable("pbx_objects");

        builder.HasKey(t => t.PbxId);

        builder.Property(t => t.PbxId)
            .HasMaxLength(64)
            .IsRequired();

        builder.Property(t => t.PbxTenantId)
            .HasMaxLength(64)
            .IsRequired();

        builder.Property(t => t.TenantCode)
            .HasMaxLength(64)
            .IsRequired();

        // Both enum columns here pass maxLength: 32 to the shared helper, where the enum columns
        // in the other configurations pass no length.
        builder.Property(t => t.Type)
            .HasEnumConversion<PbxObjectType>(maxLength: 32)
            .IsRequired();

        builder.Property(t => t.Name)
            .HasMaxLength(255);

        builder.Property(t => t.ShortCode)
            .HasMaxLength(32);

        builder.Property(t => t.Key)
            .HasMaxLength(64);

        // Same 64-character limit as PbxId, since ParentId is the foreign key to that column in
        // the self-reference below.
        builder.Property(t => t.ParentId)
            .HasMaxLength(64);

        builder.Property(t => t.UamRefType)
            .HasEnumConversion<PbxUamRefType>(maxLength: 32);

        builder.Property(t => t.UamRefId)
            .HasMaxLength(64);

        builder.Property(t => t.Payload)
            .HasColumnType("jsonb");

        builder.Property(t => t.SyncedAt)
            .IsRequired();

        builder.Property(t => t.SyncError)
            .HasColumnType("text");

        builder.HasIndex(t => new { t.TenantCode, t.Type });
        builder.HasIndex(t => new { t.PbxTenantId, t.Type });
        builder.HasIndex(t => new { t.PbxTenantId, t.Type, t.ShortCode });
        builder.HasIndex(t => new { t.UamRefType, t.UamRefId });
        builder.HasIndex(t => t.ParentId);

        builder.HasOne(t => t.Parent)
            .WithMany(t => t.Children)
            .HasForeignKey(t => t.ParentId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
