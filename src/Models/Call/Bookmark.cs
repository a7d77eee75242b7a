/*
 * Data model for one bookmark inside a call, carrying its timing in seconds, remote id, template
 * and earlier template ids, transcription segments, deletion flag, status and reject reason.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using Tag = CYVITIX.Service.Datastore.Postgres.Models.Bookmark.Bookmark;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class Bookmark
{
    public string? Id { get; set; }

    public int DurationIntoCallInSeconds { get; set; }

    public int PrePostCaptureTimeInSeconds { get; set; }

    public string RemoteId { get; set; } = string.Empty;

    public BookmarkTemplate? BookmarkTemplate { get; set; }

    /// <summary>
    /// Starts as an empty list but is nullable, so callers may still get null.
    /// </summary>
    public List<string>? HistoricBookmarkTemplateIds { get; set; } = [];

    public List<TranscriptionSegment>? TranscriptionSegments { get; set; } = [];

    public bool IsDeleted { get; set; }
    public DateTime CreatedDate { get; set; }
    public string? RejectReason { get; set; }
    public BookmarkStatus Status { get; set; }

    /// <summary>
    /// Tag is an alias for the Bookmark class in the Models.Bookmark namespace, not for this class.
    /// </summary>
    [Obsolete("Made obsolete by the new bookmark service")]
    public List<Tag>? Tags { get; set; }

    [Obsolete("Made obsolete by the new bookmark service")]
    public BookmarkType Type { get; set; }
}
