using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Entity configuration for the Team domain model in the database.
/// Team is a primary entity and this class defines its relationships and indexes.
/// </summary>
public class TeamConfig : IEntityTypeConfiguration<Team>
{
    /// <summary>
    /// Configures the Team entity with its primary key, indexes, relationships, and value conversions.
    /// </summary>
    /// <param name="builder">The builder used to configure the Team entity</param>
    public void Configure(EntityTypeBuilder<Team> builder)
    {
        builder.HasKey(i => i.Id);

        builder.HasIndex(i => new { i.Id, i.TenantCode })
            .IsUnique(false);

        // Capped at 64 characters; longer ring group identifiers will fail to save.
        builder.Property(e => e.PbxRingGroupId)
            .HasMaxLength(64);

        // Each of these collections is keyed by TeamId on the child; the rule and template link
        // mappings repeat the ones in their own configurations and must stay consistent with them.
        builder.HasMany(p => p.Members)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);

        builder.HasMany(p => p.HuntGroups)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);

        builder.HasMany(p => p.BookmarkTemplates)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);
        
        builder.HasMany(p => p.BookmarkRules)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);
        
        builder.HasMany(p => p.Scripts)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);
        
        builder.HasMany(p => p.Documents)
            .WithOne(p => p.Team)
            .HasForeignKey(p => p.TeamId);
        
        // Stored as jsonb and nullable, so a team may have no voicemail email list at all.
        builder.Property(t => t.VoicemailEmailList)
            .HasJsonbClassConversion()
            .IsRequired(false);
        
        // Both enums are stored as text up to 128 characters, wider than the 55 used elsewhere.
        builder.Property(p => p.DeviceType)
            .HasEnumConversion(128);
        
        builder.Property(p => p.OutgoingCallerIdType)
            .HasEnumConversion(128);
    }
}
