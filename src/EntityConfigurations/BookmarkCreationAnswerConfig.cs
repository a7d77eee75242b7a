/*
 * Maps answers to bookmark-creation questions. AnswerValue is an optional JSON list of strings,
 * several single-column indexes support filtering, and each answer links to its question through
 * QuestionId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class BookmarkCreationAnswerConfig : IEntityTypeConfiguration<BookmarkCreationAnswer>
    {
        public void Configure(EntityTypeBuilder<BookmarkCreationAnswer> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            builder.Property(t => t.AnswerValue).HasJsonbClassConversion<List<string>>().IsRequired(false);

            // Additional performance indexes
            builder.HasIndex(t => t.QuestionId);
            builder.HasIndex(t => t.TenantCode);
            builder.HasIndex(t => t.UserId);
            builder.HasIndex(t => t.RulesGenerated);

            // Configure foreign key relationship with BookmarkCreationQuestion
            builder.HasOne(t => t.Question)
                .WithMany(q => q.Answers)
                .HasForeignKey(t => t.QuestionId);
        }
    }
}
