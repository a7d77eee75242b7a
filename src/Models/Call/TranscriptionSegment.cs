/*
 * One timed piece of a transcript: start and end offsets, speaker type and name, and the spoken
 * text, with a new GUID id by default.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class TranscriptionSegment
{
    public string Id { get; set; } = $"{Guid.NewGuid()}";
    public TimeSpan StartTime { get; set; }
    public TimeSpan EndTime { get; set; }
    public SpeakerType SpeakerType { get; set; }
    public string SpeakerName { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
}
