/*
 * Maps FileGroup for Entity Framework Core, with a required name of up to 255 characters, a capped
 * description and a one-to-many link to its Files.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class FileGroupConfig : IEntityTypeConfiguration<FileGroup>
{
    public void Configure(EntityTypeBuilder<FileGroup> builder)
    {
        builder.HasKey(fg => fg.Id);

        builder.HasIndex(fg => new { fg.Id, fg.TenantCode }).IsUnique(false);

        builder.Property(fg => fg.Name).IsRequired().HasMaxLength(255);

        // Description has no IsRequired call, so its nullability follows the property type.
        builder.Property(fg => fg.Description).HasMaxLength(1000);

        builder.Property(fg => fg.IsActive).HasDefaultValue(true);

        // FileGroup has many Files
        builder.HasMany(fg => fg.Files)
              .WithOne(f => f.FileGroup)
              .HasForeignKey(f => f.FileGroupId);
    }
}
