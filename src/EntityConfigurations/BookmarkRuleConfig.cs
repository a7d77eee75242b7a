/*
 * Maps BookmarkRule to PostgreSQL through EF Core's fluent API when the context builds its model.
 * It sets the key and indexes, and stores the four enum properties through the project's
 * HasEnumConversion extension. Deleting a rule cascades to its child rows, while its AI suggestion
 * link is only cleared.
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
    public class BookmarkRuleConfig : IEntityTypeConfiguration<BookmarkRule>
    {
        public void Configure(EntityTypeBuilder<BookmarkRule> builder)
        {

            builder.HasKey(t => t.Id);
           
            // Not unique, and Id alone already identifies a row, so this pair only adds a lookup
            // path that also carries TenantCode.
            builder.HasIndex(t => new { Id = t.Id, TenantCode = t.TenantCode });
            builder.HasIndex(t => t.IsActive);

            builder.Property(t => t.RuleType).HasEnumConversion(55);
            builder.Property(t => t.Channel).HasEnumConversion(55);
            builder.Property(t => t.BookmarkType).HasEnumConversion(128);
            builder.Property(t => t.Visibility).HasEnumConversion(128);



            builder.HasMany(t => t.Actions)
                .WithOne(a => a.BookmarkRule)
                .HasForeignKey(t => t.RuleId)
                .OnDelete(DeleteBehavior.Cascade);


            builder.HasMany(t => t.BookmarkEvents)
                .WithOne(e => e.BookmarkRule)
                .HasForeignKey(e => e.RuleId)
                .OnDelete(DeleteBehavior.Cascade);


            builder.HasMany(t => t.TeamBookmarkRules)
                .WithOne(tr => tr.BookmarkRule)
                .HasForeignKey(tr => tr.BookmarkRuleId)
                .OnDelete(DeleteBehavior.Cascade);



            // BookmarkRuleGroupItemConfig also configures this relationship from the item side,
            // and EF Core merges both into one relationship, so keep the foreign key and delete
            // behavior the same in both places.
            builder.HasMany(t => t.BookmarkRuleGroupItems)
               .WithOne(i => i.BookmarkRule)
               .HasForeignKey(i => i.BookmarkRuleId)
               .OnDelete(DeleteBehavior.Cascade);



            builder.Property(t => t.AiSuggestionId).HasColumnType("uuid");
            builder.HasIndex(t => t.AiSuggestionId);
            // WithMany() with no argument leaves the suggestion with no navigation back to rules;
            // deleting the suggestion sets AiSuggestionId to null and keeps the rule.
            builder.HasOne(t => t.AiSuggestion)
                   .WithMany()
                   .HasForeignKey(t => t.AiSuggestionId)
                   .OnDelete(DeleteBehavior.SetNull);


        }
    }
}
