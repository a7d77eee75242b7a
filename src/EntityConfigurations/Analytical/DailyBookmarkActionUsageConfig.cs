/*
 * Maps daily bookmark usage for EF Core, counted per tenant, per rule and per action type, under a
 * surrogate Id key. A unique index allows one row for each tenant, rule, action type and date.
 * Extra non-unique indexes serve lookups by date, by tenant and rule, and by tenant and action
 * type. ActionType goes through the project's enum conversion helper, and each row points at one
 * BookmarkRule.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyBookmarkActionUsageConfig : IEntityTypeConfiguration<DailyBookmarkActionUsage>
{
    public void Configure( EntityTypeBuilder<DailyBookmarkActionUsage> builder )
    {
        builder.HasKey( entity => entity.Id );

        // The database rejects a second row with the same tenant, rule, action type and date, so
        // each combination holds a single daily row.
        builder.HasIndex( entity => new
                      {
                          entity.TenantCode,
                          entity.BookmarkRuleId,
                          entity.ActionType,
                          entity.Date
                      } ).IsUnique(true);

        builder.HasIndex(entity => entity.Date);
        builder.HasIndex(entity => new
            {
                entity.TenantCode,
                entity.BookmarkRuleId
            }
        );

        builder.HasIndex(entity => new
            {
                entity.TenantCode,
                entity.ActionType
            }
        );

        #region Property Configuration

        // 55 is the argument handed to the project's HasEnumConversion extension for this column.
        builder.Property(entity => entity.ActionType)
            .HasEnumConversion(55);

        #endregion

        #region Relations - EF

        // WithMany() takes no navigation, so one rule can own many usage rows while BookmarkRule
        // exposes no collection of them.
        builder.HasOne<BookmarkRule>(entity => entity.BookmarkRule) // DailyBookmarkActionUsage 1 - 1 BookmarkRule
               .WithMany()
               .HasForeignKey(entity => entity.BookmarkRuleId) // Link using BookmarkRuleId
               .OnDelete(DeleteBehavior.Cascade);                  // Link with cascade deletion so all child data will delete if BookmarkRule is deleted

        #endregion
    }
}
