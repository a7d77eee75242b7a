/*
 * Maps File for Entity Framework Core, with required, length-capped columns for the provider id,
 * name, path and type, a required size, and links to a VectorStore and a FileGroup. The FileGroup
 * link is also declared from the other end in FileGroupConfig. Both declarations describe one
 * relationship, so their navigations and foreign key must match.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using File = CYVITIX.Service.Datastore.Postgres.DomainModels.File;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class FileConfig : IEntityTypeConfiguration<File>
{
    public void Configure(EntityTypeBuilder<File> builder)
    {
        builder.HasKey(f => f.Id);

        builder.HasIndex(f => new { f.Id, f.TenantCode }).IsUnique(false);

        builder.Property(f => f.ProviderFileId).IsRequired().HasMaxLength(255);

        builder.Property(f => f.FileName).IsRequired().HasMaxLength(255);

        builder.Property(f => f.FilePath).IsRequired().HasMaxLength(500);

        builder.Property(f => f.FileType).IsRequired().HasMaxLength(100);

        builder.Property(f => f.FileSize).IsRequired();

        // This database default applies when an insert leaves IsActive out.
        builder.Property(fg => fg.IsActive).HasDefaultValue(true);

        builder.Property(f => f.Description).HasMaxLength(1000);

        builder.HasOne(f => f.VectorStore)
              .WithMany(vs => vs.Files)
              .HasForeignKey(f => f.VectorStoreId);

        builder.HasOne(f => f.FileGroup)
              .WithMany(fg => fg.Files)
              .HasForeignKey(f => f.FileGroupId);
    }
}
