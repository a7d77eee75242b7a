/*
 * Maps bookmark-creation questions with Id as the key, a non-unique Id-plus-TenantCode index, and
 * separate indexes on ParamCode, DisplayOrder and IsActive. The Answers side of the relationship
 * is configured in BookmarkCreationAnswerConfig.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class BookmarkCreationQuestionConfig : IEntityTypeConfiguration<BookmarkCreationQuestion>
    {
        public void Configure(EntityTypeBuilder<BookmarkCreationQuestion> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            // Performance indexes
            builder.HasIndex(t => t.ParamCode);
            builder.HasIndex(t => t.DisplayOrder);
            builder.HasIndex(t => t.IsActive);
        }
    }
}
