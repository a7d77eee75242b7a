/*
 * Maps actions configured on a bookmark rule. ActionType and ContentType go through the enum
 * extension, and indexes cover the rule, the enabled flag and the execution order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class BookmarkRuleActionConfig : IEntityTypeConfiguration<BookmarkRuleAction>
    {
        public void Configure(EntityTypeBuilder<BookmarkRuleAction> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            builder.HasIndex(t => t.RuleId);
            builder.HasIndex(t => t.IsEnabled);
            builder.HasIndex(t => t.ExecutionOrder);

            builder.Property(t => t.ActionType).HasEnumConversion(128);
            builder.Property(t => t.ContentType).HasEnumConversion(55);

            // Relationship: action belongs to a rule
            builder.HasOne(t => t.BookmarkRule)
                   .WithMany(r => r.Actions)
                   .HasForeignKey(t => t.RuleId)
                   .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
