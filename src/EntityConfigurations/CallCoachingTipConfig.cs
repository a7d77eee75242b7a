/*
 * Configures the CallCoachingTip table: indexes for per-call, per-agent and tenant-wide lookups,
 * enum conversions, string limits, and links to the call and to two agent records. A tip is
 * deleted along with its CallLog, and removing a linked agent sets the matching foreign key to
 * null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallCoachingTipConfig : IEntityTypeConfiguration<CallCoachingTip>
{
    public void Configure(EntityTypeBuilder<CallCoachingTip> builder)
    {
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        
        builder.HasIndex(t => t.CallId);
        builder.HasIndex(t => new { t.AgentId, t.TipType });
        builder.HasIndex(t => new { t.TenantCode, t.TipType, t.Severity });
        builder.HasIndex(t => new { t.TenantCode, t.Source });
        // Supports listing one agent's tips split by whether they have been acknowledged.
        builder.HasIndex(t => new { t.AgentId, t.IsAcknowledged });

        builder.Property(t => t.TipType).HasEnumConversion(55);
        builder.Property(t => t.Source).HasEnumConversion(55);
        builder.Property(t => t.Severity).HasEnumConversion(55);
        // Title is the only string here marked required, so it maps to a NOT NULL column.
        builder.Property(t => t.Title).HasMaxLength(200).IsRequired();
        builder.Property(t => t.SelectedText).HasMaxLength(1000);
        builder.Property(t => t.TranscriptSegmentId).HasMaxLength(100);

        // Relationships
        builder.HasOne(t => t.CallLog)
            .WithMany(c => c.CoachingTips)
            .HasForeignKey(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasOne(t => t.Agent)
            .WithMany()
            .HasForeignKey(t => t.AgentId)
            .OnDelete(DeleteBehavior.SetNull);

        // This second one-way agent link is kept apart from Agent, and both use WithMany() with no
        // inverse collection.
        builder.HasOne(t => t.AcknowledgedByAgent)
            .WithMany()
            .HasForeignKey(t => t.AcknowledgedByAgentId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}
