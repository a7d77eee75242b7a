/*
 * Maps CallFlowNode to call_flow_nodes, keyed by Id, with jsonb configuration and four string
 * columns that name other nodes by key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowNodeConfig : IEntityTypeConfiguration<CallFlowNode>
{
    public void Configure(EntityTypeBuilder<CallFlowNode> builder)
    {
        builder.ToTable("call_flow_nodes");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.NodeKey).HasMaxLength(128).IsRequired();
        builder.Property(t => t.NodeType).HasMaxLength(64).IsRequired();
        builder.Property(t => t.ConfigJson).HasColumnType("jsonb");
        // These four branch targets are plain 128-character strings with no foreign key here, so
        // the database does not check that a named node exists.
        builder.Property(t => t.NextNodeKey).HasMaxLength(128);
        builder.Property(t => t.TrueNodeKey).HasMaxLength(128);
        builder.Property(t => t.FalseNodeKey).HasMaxLength(128);
        builder.Property(t => t.HolidayNodeKey).HasMaxLength(128);

        // The unique index makes NodeKey unique within one flow version, so a branch key matches
        // at most one node there; inserting a duplicate key into the same version fails.
        builder.HasIndex(t => new { t.FlowVersionId, t.NodeKey }).IsUnique();
    }
}
