/*
 * Maps BookmarkRuleSuggestion with no explicit table name, so EF Core's naming convention applies.
 * It indexes the status and link columns and stores three enums through HasEnumConversion. Each
 * suggestion is kept when its converted rule or its reviewer is deleted.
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
    public class BookmarkRuleSuggestionConfig : IEntityTypeConfiguration<BookmarkRuleSuggestion>
    {
        public void Configure(EntityTypeBuilder<BookmarkRuleSuggestion> builder)
        {
            builder.HasKey(t => t.Id);
          
            builder.HasIndex(t => new { Id = t.Id, TenantCode = t.TenantCode });

            builder.HasIndex(t => t.TenantId);
            builder.HasIndex(t => t.Status);
            builder.HasIndex(t => t.ConvertedToRuleId);
            builder.HasIndex(t => t.ReviewedByUserId);

            builder.Property(t => t.SuggestedType).HasEnumConversion(55);
            builder.Property(t => t.SuggestedChannel).HasEnumConversion(55);
            builder.Property(t => t.Status).HasEnumConversion(55);


            // One-way link with no inverse navigation; deleting the rule sets ConvertedToRuleId to
            // null and leaves the suggestion in place.
            builder.HasOne(t => t.ConvertedToRule)
                .WithMany()
                .HasForeignKey(t => t.ConvertedToRuleId)
                .OnDelete(DeleteBehavior.SetNull);


            // Deleting the reviewing user likewise clears ReviewedByUserId rather than removing
            // the suggestion.
            builder.HasOne(t => t.ReviewedByUser)
                .WithMany()
                .HasForeignKey(t => t.ReviewedByUserId)
                .OnDelete(DeleteBehavior.SetNull);
        }
    }
}
