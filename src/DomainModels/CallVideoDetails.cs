/*
 * Holds the video meeting data for one call, keyed by CallId. This covers the meeting URL,
 * platform, bot id and status, whether a transcript or video exists, sentiment, topics and a
 * participant list.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Call;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallVideoDetails : EntityV2
{
    public Guid CallId { get; set; }
    public string? MeetingUrl { get; set; }
    public string? Platform { get; set; }
    public string? BotId { get; set; }
    public string? BotStatus { get; set; }
    public bool HasTranscript { get; set; }
    public bool HasVideo { get; set; }
    public string? VideoUrl { get; set; }
    public string? Sentiment { get; set; }
    public string? CallType { get; set; }
    public List<string>? TopicsDiscussed { get; set; }
    public List<VideoCallParticipant>? Participants { get; set; }
    public int? TotalParticipants { get; set; }
    public double? EngagementProcessingSeconds { get; set; }

    // Navigation
    public virtual CallLog CallLog { get; set; } = null!;

    public override string ToString()
    {
        // Shows "(none)" when Platform is null, so the label always names a platform value.
        return $"CallVideoDetails: CallId={CallId} Platform={Platform ?? "(none)"}";
    }
}
