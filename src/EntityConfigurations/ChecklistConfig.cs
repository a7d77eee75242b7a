/*
 * Maps the CheckList entity: its key, a tenant index, length limits on its text columns, and a
 * Bookmarks list of CheckListBookmark values through HasJsonbClassConversion.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Bookmark;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ChecklistConfig : IEntityTypeConfiguration<CheckList>
{
    public void Configure(EntityTypeBuilder<CheckList> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // Required columns become NOT NULL and HasMaxLength caps their length. Saving a Name,
        // UsedByType or UsedById that is null or longer than 255 characters fails in the database.
        builder.Property(t => t.Name).IsRequired().HasMaxLength(255);
        builder.Property(t => t.RemoteId).IsRequired(false).HasMaxLength(128);
        builder.Property(t => t.UsedByType).IsRequired().HasMaxLength(255);
        builder.Property(t => t.UsedById).IsRequired().HasMaxLength(255);
        builder.Property(t => t.Bookmarks).HasJsonbClassConversion<List<CheckListBookmark>>();
    }
}
