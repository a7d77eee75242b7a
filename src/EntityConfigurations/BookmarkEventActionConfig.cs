/*
 * Maps actions recorded against a bookmark event. ActionType and Status go through the enum
 * conversion extension, Fields is a JSON string dictionary, and each action belongs to one event
 * and is deleted along with it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class BookmarkEventActionConfig : IEntityTypeConfiguration<BookmarkEventAction>
    {
        public void Configure(EntityTypeBuilder<BookmarkEventAction> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            // These single-column indexes let queries filter by event, status, type or completion
            // flag without relying on the Id-led composite index.
            builder.HasIndex(t => t.BookmarkEventId);
            builder.HasIndex(t => t.Status);
            builder.HasIndex(t => t.ActionType);
            builder.HasIndex(t => t.IsCompleted);

            builder.Property(t => t.ActionType).HasEnumConversion(55);
            builder.Property(t => t.Status).HasEnumConversion(55);

            // JSONB for execution details
            builder.Property(t => t.Fields).HasJsonbClassConversion<Dictionary<string,string>>();

            // Relationship: event action belongs to an event
            builder.HasOne(t => t.BookmarkEvent)
                   .WithMany(e => e.Actions)
                   .HasForeignKey(t => t.BookmarkEventId)
                   .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
