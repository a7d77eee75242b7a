/*
 * Maps the CallRecording entity. It enforces one recording per call and adds tenant-scoped lookup
 * indexes for status and transcription state. It also converts Status to an enum column and limits
 * the length of URL and transcription fields.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallRecordingConfig : IEntityTypeConfiguration<CallRecording>
{
    public void Configure(EntityTypeBuilder<CallRecording> builder)
    {
        builder.HasKey(t => t.Id);

        // Indexes
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // The unique index on CallId makes the database reject a second recording row for the same
        // call.
        builder.HasIndex(t => t.CallId).IsUnique(true);

        // Performance index - query by status
        builder.HasIndex(t => new { t.TenantCode, t.Status });

        // Performance index - query by transcription status
        builder.HasIndex(t => new { t.TenantCode, t.HasTranscription });

        // Enum conversion
        builder.Property(t => t.Status).HasEnumConversion<RecordingStatus>(55);

        // Additional properties
        builder.Property(t => t.RecordingUrl).HasMaxLength(1000).IsRequired();
        // Unlike RecordingUrl, the separate phone and mic URLs carry a length limit but are not
        // marked required, so either may be null.
        builder.Property(t => t.PhoneRecordingUrl).HasMaxLength(1000);
        builder.Property(t => t.MicRecordingUrl).HasMaxLength(1000);
        builder.Property(t => t.TranscriptionLanguage).HasMaxLength(10);
        builder.Property(t => t.TranscriptionProvider).HasMaxLength(50);
        // TranscriptionUri allows 2048 characters, more than the 1000 given to the recording URLs.
        builder.Property(t => t.TranscriptionUri).HasMaxLength(2048);
        builder.Property(t => t.ProcessingError).HasMaxLength(1000);
    }
}
