/*
 * Maps daily bookmark usage for EF Core, counted per tenant and rule without an action breakdown,
 * under a surrogate Id key. A unique index allows one row for each tenant, rule and date.
 * Single-column indexes on Date and TenantCode, plus a tenant-and-rule index, serve range and
 * per-tenant queries. Each row belongs to one BookmarkRule.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyBookmarkUsageConfig : IEntityTypeConfiguration<DailyBookmarkUsage>
{
    public void Configure( EntityTypeBuilder<DailyBookmarkUsage> builder )
    {
        builder.HasKey( entity => entity.Id );

        // A duplicate tenant, rule and date row fails the unique constraint on insert.
        builder.HasIndex( entity => new
                      {
                          entity.TenantCode,
                          entity.BookmarkRuleId,
                          entity.Date
                      } ).IsUnique(true);

        builder.HasIndex(entity => entity.Date);
        builder.HasIndex(entity => new
            {
                entity.TenantCode,
                entity.BookmarkRuleId
            }
        );

        // Serves queries filtered by tenant alone, which the composite tenant-and-rule index also
        // covers through its leading column.
        builder.HasIndex(entity => entity.TenantCode);

        #region Relations - EF

        // The rule side has no collection navigation, because WithMany() is called without one.
        builder.HasOne<BookmarkRule>(entity => entity.BookmarkRule) // DailyBookmarkUsage 1 - 1 BookmarkRule
               .WithMany()
               .HasForeignKey(entity => entity.BookmarkRuleId) // Link using BookmarkRuleId
               .OnDelete(DeleteBehavior.Cascade);                  // Link with cascade deletion so all child data will delete if BookmarkRule is deleted

        #endregion
    }
}
