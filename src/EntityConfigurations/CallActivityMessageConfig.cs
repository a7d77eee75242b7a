/*
 * Configures the CallActivityMessage table: indexes built around per-call timeline and filter
 * queries, enum and JSONB conversions, and four relationships. A message belongs to a CallLog and
 * is deleted along with it. The links to an actor agent, a parent message and a bookmark event are
 * set to null, not cascaded, when their target row is deleted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallActivityMessageConfig : IEntityTypeConfiguration<CallActivityMessage>
{
    public void Configure(EntityTypeBuilder<CallActivityMessage> builder)
    {
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        
        // Index for call timeline queries
        builder.HasIndex(t => new { t.CallId, t.CreatedDate });
        // Each index leads with CallId, so lookups within one call can also filter by category or
        // channel.
        builder.HasIndex(t => new { t.CallId, t.EventCategory });
        builder.HasIndex(t => new { t.CallId, t.Channel });
        
        // Composite index for filtered search
        builder.HasIndex(t => new { t.TenantCode, t.CallId, t.EventCategory, t.StartTimeMs });

        builder.Property(t => t.EventCategory).HasEnumConversion(55);
        builder.Property(t => t.EventType).HasEnumConversion(55);
        builder.Property(t => t.ActorType).HasEnumConversion(55);
        builder.Property(t => t.Channel).HasEnumConversion(55);
        builder.Property(t => t.Visibility).HasEnumConversion(55);
        builder.Property(t => t.Severity).HasEnumConversion(55);
        
        builder.Property(t => t.Reactions).HasJsonbClassConversion();
        builder.Property(t => t.Metadata).HasJsonbClassConversion();

        // Relationships
        builder.HasOne(t => t.CallLog)
            .WithMany(c => c.ActivityMessages)
            .HasForeignKey(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        // WithMany() with no argument gives the target no navigation back to these messages, and
        // SetNull needs ActorAgentId to be nullable.
        builder.HasOne(t => t.ActorAgent)
            .WithMany()
            .HasForeignKey(t => t.ActorAgentId)
            .OnDelete(DeleteBehavior.SetNull);

        // This is a self-reference: deleting a parent message sets ParentMessageId to null on its
        // children and keeps those rows.
        builder.HasOne(t => t.ParentMessage)
            .WithMany()
            .HasForeignKey(t => t.ParentMessageId)
            .OnDelete(DeleteBehavior.SetNull);

        builder.HasOne(t => t.BookmarkEvent)
            .WithMany()
            .HasForeignKey(t => t.BookmarkEventId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
