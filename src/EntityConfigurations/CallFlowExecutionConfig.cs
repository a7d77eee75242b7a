/*
 * Maps CallFlowExecution to call_flow_executions, keyed by Id, capping call, node, status, failure
 * and phone-number text columns and storing screen data as jsonb.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowExecutionConfig : IEntityTypeConfiguration<CallFlowExecution>
{
    public void Configure(EntityTypeBuilder<CallFlowExecution> builder)
    {
        builder.ToTable("call_flow_executions");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.CallSid).HasMaxLength(64);
        builder.Property(t => t.CurrentNodeKey).HasMaxLength(128);
        builder.Property(t => t.Status).HasMaxLength(32).IsRequired();
        builder.Property(t => t.FailureReason).HasMaxLength(512);
        builder.Property(t => t.FromNumber).HasMaxLength(32);
        builder.Property(t => t.ToNumber).HasMaxLength(32);
        // HasColumnType makes Npgsql create a jsonb column, so the stored text must be valid JSON
        // or the database rejects it.
        builder.Property(t => t.ScreenJson).HasColumnType("jsonb");

        // Supports finding executions by call within a tenant; not unique, so one CallSid may
        // appear in several rows.
        builder.HasIndex(t => new { t.TenantCode, t.CallSid });
        // Separate index for lookups by CallLogId.
        builder.HasIndex(t => t.CallLogId);
    }
}
