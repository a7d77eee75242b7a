using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Entity configuration for the TeamDocument domain model in the database.
/// This class defines the structure, indexes, and relationships for the TeamDocument table.
/// </summary>
public class TeamDocumentConfig :  IEntityTypeConfiguration<TeamDocument>
{
    public void Configure(EntityTypeBuilder<TeamDocument> builder)
    {
        builder.HasKey(i => i.Id);

        // Same non-unique tenant index pattern as the other team tables.
        builder.HasIndex(i => new { i.Id, i.TenantCode })
            .IsUnique(false);
        
        // Also declared from the team side; both declarations describe one relationship.
        builder.HasOne(p => p.Team)
            .WithMany(p => p.Documents)
            .HasForeignKey(p => p.TeamId);
        
        // The file description is kept as a jsonb object inside the document row.
        builder.Property(i => i.File)
            .HasJsonbClassConversion();
    }
}
