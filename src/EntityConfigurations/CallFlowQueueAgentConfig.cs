/*
 * Maps queue-agent rows to the call_flow_queue_agents table, with an Id key and a required UserId
 * of at most 64 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowQueueAgentConfig : IEntityTypeConfiguration<CallFlowQueueAgent>
{
    public void Configure(EntityTypeBuilder<CallFlowQueueAgent> builder)
    {
        builder.ToTable("call_flow_queue_agents");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.UserId)
            .HasMaxLength(64)
            .IsRequired(true);

        // The database rejects a second row with the same QueueId and UserId pair.
        builder.HasIndex(t => new { t.QueueId, t.UserId })
            .IsUnique();
    }
}
