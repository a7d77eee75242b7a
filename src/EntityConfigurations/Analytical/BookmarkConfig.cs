/*
 * Configures how Entity Framework Core stores Bookmark: a composite key and enum properties kept
 * as text.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class BookmarkConfig : IEntityTypeConfiguration<Bookmark>
{
    public void Configure(EntityTypeBuilder<Bookmark> builder)
    {
        // The composite key lets the same Id appear under different tenants.
        builder.HasKey(i => new { i.Id, i.TenantCode });

        // Stored as the member name; renaming a member makes Enum.Parse throw when existing rows
        // are read.
        builder.Property(i => i.BookmarkType).IsRequired()
            .HasConversion(i => Enum.GetName(typeof(BookmarkType), i), i => (BookmarkType)Enum.Parse(typeof(BookmarkType), i));
        builder.Property(i => i.TriggeredBy).IsRequired()
            .HasConversion(i => Enum.GetName(typeof(BookmarkTrigger), i), i => (BookmarkTrigger)Enum.Parse(typeof(BookmarkTrigger), i));
    }
}
