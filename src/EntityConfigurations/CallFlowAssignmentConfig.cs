/*
 * Maps CallFlowAssignment to call_flow_assignments, keyed by Id, with required, length-limited
 * scope type and scope id columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowAssignmentConfig : IEntityTypeConfiguration<CallFlowAssignment>
{
    public void Configure(EntityTypeBuilder<CallFlowAssignment> builder)
    {
        builder.ToTable("call_flow_assignments");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.ScopeType).HasMaxLength(32).IsRequired();
        builder.Property(t => t.ScopeId).HasMaxLength(128).IsRequired();

        // Tenant, scope type and scope id are indexed together for lookups by scope; the index is
        // not unique.
        builder.HasIndex(t => new { t.TenantCode, t.ScopeType, t.ScopeId });
    }
}
