/*
 * Maps group assignments to the bookmark_rule_groups_assignments table. Each row links a rule
 * group to an assignee identified by the AssignType and AssignId pair and carries a Priority, and
 * deleting the group removes its assignments.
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
    public class BookmarkRuleGroupAssignmentConfig : IEntityTypeConfiguration<BookmarkRuleGroupAssignment>
    {
        public void Configure(EntityTypeBuilder<BookmarkRuleGroupAssignment> builder)
        {
            builder.ToTable("bookmark_rule_groups_assignments");
           
            builder.HasKey(t => t.Id);
            builder.Property(t => t.Id).ValueGeneratedOnAdd();
            builder.Property(t => t.AssignType).HasEnumConversion(32);
            // No relationship is configured for AssignId, so the database does not check it
            // against any table.
            builder.Property(t => t.AssignId).HasColumnType("uuid");
            
            builder.HasIndex(t => new { Id = t.Id, TenantCode = t.TenantCode });
            builder.HasIndex(t => t.BookmarkRuleGroupId);
            builder.HasIndex(t => new { t.AssignType, t.AssignId });
            // Allows one row per group and assignee pair; inserting the same group, AssignType and
            // AssignId twice fails with a unique violation.
            builder.HasIndex(t => new { t.BookmarkRuleGroupId, t.AssignType, t.AssignId }).IsUnique();
            builder.HasIndex(t => new { t.TenantCode, t.AssignType, t.AssignId, t.Priority });


            builder.HasOne(t => t.BookmarkRuleGroup)
                .WithMany(g => g.Assignments)
                .HasForeignKey(t => t.BookmarkRuleGroupId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
