/*
 * Maps BookmarkRuleGroup to the bookmark_rule_groups table with a required name and a description
 * of any length, and indexes it for per-tenant lookups. The group owns its items and assignments,
 * which are deleted along with it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    /// <summary>
    /// Ilişkisel DB şeması + indeksler
    /// </summary>
    public class BookmarkRuleGroupConfig : IEntityTypeConfiguration<BookmarkRuleGroup>
    {
        public void Configure(EntityTypeBuilder<BookmarkRuleGroup> builder)
        {
            builder.ToTable("bookmark_rule_groups");
           
            builder.HasKey(t => t.Id);
            builder.Property(t => t.Id).ValueGeneratedOnAdd();
          
            // The column becomes NOT NULL with a 255-character limit, while Description, stored as
            // text, has no limit.
            builder.Property(t => t.Name).HasMaxLength(255).IsRequired();
            builder.Property(t => t.Description).HasColumnType("text");
            builder.HasIndex(t => new { Id = t.Id, TenantCode = t.TenantCode });

            builder.HasIndex(t => new { t.TenantCode, t.IsActive });
            // Not unique, so a tenant may hold several groups with the same name.
            builder.HasIndex(t => new { t.TenantCode, t.Name });

            builder.HasMany(t => t.Items)
                .WithOne(i => i.BookmarkRuleGroup)
                .HasForeignKey(i => i.BookmarkRuleGroupId)
                .OnDelete(DeleteBehavior.Cascade);

            // BookmarkRuleGroupAssignmentConfig configures the same relationship, so both sides
            // must keep matching settings.
            builder.HasMany(t => t.Assignments)
                .WithOne(a => a.BookmarkRuleGroup)
                .HasForeignKey(a => a.BookmarkRuleGroupId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
