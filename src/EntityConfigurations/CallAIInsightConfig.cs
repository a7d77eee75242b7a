/*
 * Configures the CallAIInsight table: its key, lookup indexes, enum and JSONB conversions, and
 * string length limits.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallAIInsightConfig : IEntityTypeConfiguration<CallAIInsight>
{
    public void Configure(EntityTypeBuilder<CallAIInsight> builder)
    {
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // This unique index allows at most one insight row per CallId, so a second insert for the
        // same call fails in the database.
        builder.HasIndex(t => t.CallId).IsUnique();
        // A leading TenantCode lets these indexes serve tenant-scoped filters on sentiment or
        // topic, while GeneratedAtUtc gets its own index for time lookups.
        builder.HasIndex(t => new { t.TenantCode, t.OverallSentiment });
        builder.HasIndex(t => new { t.TenantCode, t.PrimaryTopic });
        builder.HasIndex(t => t.GeneratedAtUtc);

        builder.Property(t => t.OverallSentiment).HasEnumConversion(55);
        builder.Property(t => t.PrimaryTopic).HasMaxLength(200);
        builder.Property(t => t.SummaryShort).HasMaxLength(500);
        builder.Property(t => t.ModelVersion).HasMaxLength(50);
        
        builder.Property(t => t.SecondaryTopics).HasJsonbClassConversion();
        builder.Property(t => t.RiskFlags).HasJsonbClassConversion();
    }
}
