/*
 * Holds where a transcript is stored and which service and engine produced it, with its
 * confidence, its length in milliseconds, its file size in bytes and its creation time. The
 * numeric fields default to zero.
 */
using CYVITIX.Service.Base.Attributes;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class Transcription
{
    public string RemoteId { get; set; } = string.Empty;
    
    [AttachSharedAccessToken]
    public string TranscriptionUrl { get; set; } = string.Empty;
    
    public string RemoteTranscriptionUrl { get; set; } = string.Empty;
    public string ServiceName { get; set; } = string.Empty;
    public string ServiceEngine { get; set; } = string.Empty;
    public decimal ServiceConfidence { get; set; }
    public long TranscriptionLengthInMilliSeconds { get; set; }
    public long FileSizeInByte { get; set; }
    public DateTime CreatedTime { get; set; }
}
