/*
 * Maps bookmark events and their links. Each event belongs to a rule through RuleId, may reference
 * a call log through CallId, and owns a set of actions. Indexes cover call, rule, timestamp and
 * category.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class BookmarkEventConfig : IEntityTypeConfiguration<BookmarkEvent>
    {
        public void Configure(EntityTypeBuilder<BookmarkEvent> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            builder.HasIndex(t => t.CallId);
            builder.HasIndex(t => t.RuleId);
            builder.HasIndex(t => t.Timestamp);
            builder.HasIndex(t => t.Category);

            builder.Property(t => t.Category).HasEnumConversion(55);
            builder.Property(t => t.Source).HasEnumConversion(55);

            // Relationship: event references a rule; deleting the rule deletes its events, as
            // BookmarkRuleConfig configures the same relationship
            builder.HasOne(t => t.BookmarkRule)
                   .WithMany(r => r.BookmarkEvents)
                   .HasForeignKey(t => t.RuleId)
                   .OnDelete(DeleteBehavior.Cascade);

            // Relationship to CallLog (nullable)
            builder.HasOne(t => t.CallLog)
                   .WithMany()
                   .HasForeignKey(t => t.CallId)
                   .OnDelete(DeleteBehavior.Cascade);

            // Relationship: event has actions
            builder.HasMany(t => t.Actions)
                   .WithOne(a => a.BookmarkEvent)
                   .HasForeignKey(a => a.BookmarkEventId)
                   .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
