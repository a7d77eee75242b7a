/*
 * Maps the link rows between teams and bookmark templates, with each side listing its links back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TeamBookmarkTemplateConfig : IEntityTypeConfiguration<TeamBookmarkTemplate>
{
    /// <summary>
    /// This configuration sets no unique index on the team and template pair and no OnDelete.
    /// Duplicate links are therefore not blocked here, and delete behavior follows EF conventions.
    /// </summary>
    public void Configure(EntityTypeBuilder<TeamBookmarkTemplate> builder)
    {
        // Primary Key
        builder.HasKey(i => i.Id);

        builder.HasIndex(i => new { i.Id, i.TenantCode })
               .IsUnique(false);
        
        // Relationships
        builder.HasOne(p => p.Team)
               .WithMany(p => p.BookmarkTemplates)
               .HasForeignKey(p => p.TeamId);

        builder.HasOne(p => p.BookmarkTemplate)
               .WithMany(p => p.TeamBookmarkTemplates)
               .HasForeignKey(p => p.BookmarkTemplateId);
    }
}
