/*
 * Maps VectorStore for EF Core with an Id key and a non-unique index on Id and TenantCode. Name
 * and description get length limits, and the provider's store id is required. ProviderType is
 * stored as text, and IsDefault defaults to false in the database. Each store owns many files
 * linked by VectorStoreId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class VectorStoreConfig : IEntityTypeConfiguration<VectorStore>
{
    public void Configure( EntityTypeBuilder<VectorStore> builder )
    {
        // Unique key
        builder.HasKey( vs => vs.Id );
        builder.HasIndex( vs => new { vs.Id, vs.TenantCode } ).IsUnique( false );

        // Property configuration
        builder.Property( vs => vs.Name )
               .HasMaxLength( 255 );

        builder.Property( vs => vs.Description )
               .HasMaxLength( 1000 );

        // ProviderVectorStoreId cannot be null and is capped at 255 characters.
        builder.Property( vs => vs.ProviderVectorStoreId )
               .IsRequired()
               .HasMaxLength( 255 );

        // HasConversion<string>() stores the value as text instead of a number.
        builder.Property( vs => vs.ProviderType )
               .HasConversion<string>();

        // The database fills in false when an insert supplies no value.
        builder.Property( vs => vs.IsDefault )
               .HasDefaultValue( false );

        // Relationship with File
        builder.HasMany( vs => vs.Files )
               .WithOne( f => f.VectorStore )
               .HasForeignKey( f => f.VectorStoreId );
    }
}
