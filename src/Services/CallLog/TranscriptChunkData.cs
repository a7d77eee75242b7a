namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog;

using CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Data transfer object for adding transcript chunks to a call
/// </summary>
public record TranscriptChunkData
{
    /// <summary>
    /// Text of one transcript piece, tagged with the channel that spoke it.
    /// </summary>
    public required string Content { get; init; }
    public required SpeakerChannel Channel { get; init; }
    public required int StartTimeMs { get; init; }
    public required int EndTimeMs { get; init; }
    /// <summary>
    /// Unset means the chunk is treated as not final.
    /// </summary>
    public bool IsFinal { get; init; } = false;
    public double? ConfidenceScore { get; init; }
}
