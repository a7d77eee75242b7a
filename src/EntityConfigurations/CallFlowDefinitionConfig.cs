/*
 * Maps CallFlowDefinition to call_flow_definitions, keyed by Id, with a required name and scope
 * type and an index over tenant and scope.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowDefinitionConfig : IEntityTypeConfiguration<CallFlowDefinition>
{
    public void Configure(EntityTypeBuilder<CallFlowDefinition> builder)
    {
        builder.ToTable("call_flow_definitions");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.Name).HasMaxLength(200).IsRequired();
        builder.Property(t => t.ScopeType).HasMaxLength(32).IsRequired();
        // Unlike CallFlowAssignment, ScopeId has no IsRequired call, so its nullability follows
        // the property's declared type.
        builder.Property(t => t.ScopeId).HasMaxLength(128);

        builder.HasIndex(t => new { t.TenantCode, t.ScopeType, t.ScopeId });
    }
}
