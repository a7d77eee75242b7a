/*
 * Holds the recording of one call, keyed by CallId. It stores separate phone and mic recording
 * URLs alongside the main RecordingUrl, plus size, duration, transcription details, processing
 * status and any processing error.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallRecording : EntityV2
{
    public Guid CallId { get; set; }
    public string? PhoneRecordingUrl { get; set; }
    public string? MicRecordingUrl { get; set; }
    public int DurationSeconds { get; set; }
    public long FileSizeBytes { get; set; }
    public bool HasTranscription { get; set; }
    public string? TranscriptionLanguage { get; set; }
    public int? TranscriptionWordCount { get; set; }
    public string? TranscriptionProvider { get; set; }
    public string? TranscriptionUri { get; set; }
    /// <summary>
    /// Unlike the other URL fields this one is non-null and starts as an empty string.
    /// </summary>
    public string RecordingUrl { get; set; } = string.Empty;
    public RecordingStatus Status { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    public string? ProcessingError { get; set; }

    // Navigation
    public virtual CallLog CallLog { get; set; } = null!;

    public override string ToString()
    {
        return $"CallRecording: {CallId} ({Status})";
    }
}
