/*
 * Maps the join table bookmark_rule_groups_items between rule groups and rules, with a Priority
 * for each membership. Each row depends on both parents and is removed when either one is deleted.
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
    public class BookmarkRuleGroupItemConfig : IEntityTypeConfiguration<BookmarkRuleGroupItem>
    {
        public void Configure(EntityTypeBuilder<BookmarkRuleGroupItem> builder)
        {
            builder.ToTable("bookmark_rule_groups_items");
           
            builder.HasKey(t => t.Id);
            builder.Property(t => t.Id).ValueGeneratedOnAdd();
            
            builder.Property(t => t.BookmarkRuleId).HasColumnType("uuid");
            
            builder.HasIndex(t => new { Id = t.Id, TenantCode = t.TenantCode });

            builder.HasIndex(t => t.BookmarkRuleGroupId);
            builder.HasIndex(t => t.BookmarkRuleId);
            
            // A rule can appear in a given group only once; adding it again fails with a unique
            // violation.
            builder.HasIndex(t => new { t.BookmarkRuleGroupId, t.BookmarkRuleId }).IsUnique();
            // Not unique, so two rules in one group may share a priority, and the schema does not
            // fix their relative order.
            builder.HasIndex(t => new { t.BookmarkRuleGroupId, t.Priority });


            builder.HasOne(t => t.BookmarkRuleGroup)
                .WithMany(g => g.Items)
                .HasForeignKey(t => t.BookmarkRuleGroupId)
                .OnDelete(DeleteBehavior.Cascade);

            // Mirrors the BookmarkRuleGroupItems relationship in BookmarkRuleConfig; keep both in
            // step.
            builder.HasOne(t => t.BookmarkRule)
                .WithMany(r => r.BookmarkRuleGroupItems)
                .HasForeignKey(t => t.BookmarkRuleId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
