/*
 * Maps CallFlowVersion to call_flow_versions, keyed by Id, with a required status and length
 * limits on entry node key and publisher.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallFlowVersionConfig : IEntityTypeConfiguration<CallFlowVersion>
{
    public void Configure(EntityTypeBuilder<CallFlowVersion> builder)
    {
        builder.ToTable("call_flow_versions");
        builder.HasKey(t => t.Id);

        builder.Property(t => t.Status).HasMaxLength(32).IsRequired();
        builder.Property(t => t.EntryNodeKey).HasMaxLength(128);
        builder.Property(t => t.PublishedBy).HasMaxLength(55);

        // The unique index allows each version number only once per flow, so saving a second row
        // with the same FlowId and VersionNumber fails.
        builder.HasIndex(t => new { t.FlowId, t.VersionNumber }).IsUnique();
    }
}
