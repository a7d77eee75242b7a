/*
 * Maps the link rows between teams and bookmark rules, with each side listing its links back and
 * deletes cascading from either side.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TeamBookmarkRuleConfig: IEntityTypeConfiguration<TeamBookmarkRule>
{

    public void Configure(EntityTypeBuilder<TeamBookmarkRule> builder)
    {
        builder.HasKey(i => i.Id);

        builder.HasIndex(i => new { i.Id, i.TenantCode })
            .IsUnique(false);

        builder.HasIndex(t => t.TeamId);
        builder.HasIndex(t => t.BookmarkRuleId);
        // The unique index on the pair allows one link per team and rule, so inserting the same
        // pair twice fails in the database.
        builder.HasIndex(t => new { t.TeamId, t.BookmarkRuleId }).IsUnique();
        
        // Deleting a team or a rule also removes its link rows.
        builder.HasOne(p => p.Team)
            .WithMany(p => p.BookmarkRules)
            .HasForeignKey(p => p.TeamId)
            .OnDelete(DeleteBehavior.Cascade);
        
        builder.HasOne(p => p.BookmarkRule)
            .WithMany(p => p.TeamBookmarkRules)
            .HasForeignKey(p => p.BookmarkRuleId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
