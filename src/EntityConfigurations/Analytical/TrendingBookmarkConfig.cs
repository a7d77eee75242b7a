/*
 * Maps trending bookmarks keyed by Id and TenantCode, with at most one row per bookmark, tenant
 * and date.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class TrendingBookmarkConfig : IEntityTypeConfiguration<TrendingBookmark>
{
    public void Configure(EntityTypeBuilder<TrendingBookmark> builder)
    {
        builder.HasKey(i => new { i.Id, i.TenantCode });
        builder.HasIndex(i => new { i.BookmarkId, i.TenantCode, i.Date }).IsUnique();
    }
}
