/*
 * Maps QueueEntry to queue_entries, keyed by Id, with required queue id and status, optional call
 * and assignment columns, and two indexes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class QueueEntryConfig : IEntityTypeConfiguration<QueueEntry>
{
    public void Configure(EntityTypeBuilder<QueueEntry> builder)
    {
        builder.ToTable("queue_entries");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.CallSid).HasMaxLength(64);
        // QueueId here is required text of up to 128 characters, with no foreign key configured to
        // any queue table.
        builder.Property(t => t.QueueId).HasMaxLength(128).IsRequired();
        builder.Property(t => t.Status).HasMaxLength(32).IsRequired();
        builder.Property(t => t.ExitReason).HasMaxLength(64);
        builder.Property(t => t.AssignedUserId).HasMaxLength(64);

        // Leading with tenant and status, then EnqueuedAt, lets a query filtered by tenant and
        // status read entries in enqueue order.
        builder.HasIndex(t => new { t.TenantCode, t.Status, t.EnqueuedAt });
        // Separate index for finding entries by CallLogId.
        builder.HasIndex(t => t.CallLogId);
    }
}
