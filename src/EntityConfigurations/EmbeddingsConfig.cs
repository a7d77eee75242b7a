/*
 * Maps Embeddings for Entity Framework Core, indexing by tenant and by tenant plus deleted flag,
 * and storing the vector as a Postgres float array.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class EmbeddingsConfig : IEntityTypeConfiguration<Embeddings>
{
    public void Configure(EntityTypeBuilder<Embeddings> builder)
    {
        builder.HasKey(x => x.Id);
        builder.HasIndex(x => x.TenantCode);

        builder.HasIndex(x => new { x.Id, x.TenantCode }).IsUnique(false);

        builder.HasIndex(x => new { x.TenantCode, x.IsDeleted });

        builder.Property(x => x.Embedding).HasColumnType("float[]");

        // This is a database default, so rows inserted without IsDeleted start as not deleted.
        builder.Property(x => x.IsDeleted).HasDefaultValue(false);
    }
}
