/*
 * Maps AnalysedBookmark for EF Core, keying each row on Id and TenantCode together.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class AnalysedBookmarkConfig : IEntityTypeConfiguration<AnalysedBookmark>
{
    public void Configure( EntityTypeBuilder<AnalysedBookmark> builder )
    {
        builder.HasKey( i => new { i.Id, i.TenantCode } );

        // TenantCode is not in this index, so each call record and bookmark pair can exist only
        // once across all tenants.
        builder.HasIndex( i => new { i.CallRecordId, i.BookmarkId } ).IsUnique( true );
    }
}
