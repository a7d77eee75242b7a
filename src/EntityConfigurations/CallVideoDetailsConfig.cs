/*
 * Maps the CallVideoDetails entity for meeting video calls: its key, its indexes, its string
 * length limits and two JSONB list columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Call;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallVideoDetailsConfig : IEntityTypeConfiguration<CallVideoDetails>
{
    public void Configure(EntityTypeBuilder<CallVideoDetails> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // The unique index on CallId allows at most one video details row per call.
        builder.HasIndex(t => t.CallId).IsUnique(true);

        builder.Property(t => t.MeetingUrl).HasMaxLength(2000);
        builder.Property(t => t.Platform).HasMaxLength(50);
        builder.Property(t => t.BotId).HasMaxLength(255);
        // BotStatus, Sentiment and CallType are plain bounded strings rather than enum
        // conversions, so any text within the length is accepted.
        builder.Property(t => t.BotStatus).HasMaxLength(50);
        builder.Property(t => t.VideoUrl).HasMaxLength(2000);
        builder.Property(t => t.Sentiment).HasMaxLength(100);
        builder.Property(t => t.CallType).HasMaxLength(100);

        // Topic names and participant records are kept as JSONB lists inside the row rather than
        // in child tables.
        builder.Property(t => t.TopicsDiscussed).HasJsonbClassConversion<List<string>>();
        builder.Property(t => t.Participants).HasJsonbClassConversion<List<VideoCallParticipant>>();
    }
}
