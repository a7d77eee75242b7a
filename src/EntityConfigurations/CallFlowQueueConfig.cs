/*
 * Maps CallFlowQueue to call_flow_queues, keyed by Id, with length limits on name, description,
 * strategy and team, and an index over tenant and name.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowQueueConfig : IEntityTypeConfiguration<CallFlowQueue>
{
    public void Configure(EntityTypeBuilder<CallFlowQueue> builder)
    {
        builder.ToTable("call_flow_queues");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.Name).HasMaxLength(200).IsRequired();
        builder.Property(t => t.Description).HasMaxLength(512);
        builder.Property(t => t.Strategy).HasMaxLength(32).IsRequired();
        builder.Property(t => t.TeamId).HasMaxLength(64);

        // Not unique, so a tenant may hold two queues with the same name.
        builder.HasIndex(t => new { t.TenantCode, t.Name });
    }
}
