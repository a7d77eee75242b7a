/*
 * Maps CallFlowExecutionStep to call_flow_execution_steps, keyed by Id, with required node key and
 * type, optional result and error code, and jsonb metadata.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowExecutionStepConfig : IEntityTypeConfiguration<CallFlowExecutionStep>
{
    public void Configure(EntityTypeBuilder<CallFlowExecutionStep> builder)
    {
        builder.ToTable("call_flow_execution_steps");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.NodeKey).HasMaxLength(128).IsRequired();
        builder.Property(t => t.NodeType).HasMaxLength(64).IsRequired();
        builder.Property(t => t.Result).HasMaxLength(64);
        builder.Property(t => t.ErrorCode).HasMaxLength(64);
        // Stored as jsonb, so non-JSON text is refused by PostgreSQL on write.
        builder.Property(t => t.MetadataJson).HasColumnType("jsonb");

        // Indexed by ExecutionId so every step of one execution can be loaded together.
        builder.HasIndex(t => t.ExecutionId);
    }
}
