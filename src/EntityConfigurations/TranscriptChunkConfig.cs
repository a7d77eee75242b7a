/*
 * Maps TranscriptChunk. Each row is one numbered chunk of a call for a given embedding version. It
 * has one unique identity per chunk and several lookup indexes, all led by TenantCode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Maps <see cref="TranscriptChunk"/>.
///
/// No foreign key is declared on <c>tenant_code</c>; tenant scoping relies
/// on the unique index and the lookup indexes below.
/// </summary>
public class TranscriptChunkConfig : IEntityTypeConfiguration<TranscriptChunk>
{
    public void Configure(EntityTypeBuilder<TranscriptChunk> builder)
    {
        builder.HasKey(t => t.Id);

        // Example: call C for tenant T under EmbeddingVersion 2 can hold ChunkIndex 0, 1 and 2
        // once each. Rows for EmbeddingVersion 3 of the same call do not collide with them.
        builder.HasIndex(t => new { t.TenantCode, t.CallId, t.EmbeddingVersion, t.ChunkIndex })
            .IsUnique();

        // Each lookup index starts with TenantCode, so queries filtered by tenant plus call, start
        // time, speaker, user or team can use it.
        builder.HasIndex(t => new { t.TenantCode, t.CallId });
        builder.HasIndex(t => new { t.TenantCode, t.CallStartTime });
        builder.HasIndex(t => new { t.TenantCode, t.Speaker });
        builder.HasIndex(t => new { t.TenantCode, t.UserId });
        builder.HasIndex(t => new { t.TenantCode, t.TeamId });

        builder.Property(t => t.Speaker).HasMaxLength(20);
        builder.Property(t => t.UserId).HasMaxLength(55);
        builder.Property(t => t.AgentName).HasMaxLength(255);
        builder.Property(t => t.TeamId).HasMaxLength(55);
        builder.Property(t => t.Direction).HasMaxLength(50);
        // Content must be present. The other text columns here only carry length limits.
        builder.Property(t => t.Content).IsRequired();
    }
}
