using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// An audio asset (recording or text-to-speech) owned by a user, team or other owner, for one purpose.
/// </summary>
public class MediaAsset : EntityV2
{
    public string Name { get; set; } = string.Empty;
    public MediaOwnerType OwnerType { get; set; }
    public string OwnerId { get; set; } = string.Empty;
    public MediaPurpose Purpose { get; set; }
    public MediaPlaybackMode PlaybackMode { get; set; }
    public string AudioUrl { get; set; }
    public string Message { get; set; }
    public string Voice { get; set; }
    public string Accent { get; set; }
    public int DurationInSeconds { get; set; }
    public bool IsActive { get; set; }
    public bool IsDefault { get; set; }
}
