using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Voicemails;

/// <summary>
/// Legacy voicemail greeting model, converted to and from MediaAsset.
/// </summary>
public class Voicemail
{
    public string Id { get; set; }
    public string AudioUrl { get; set; }
    public bool IsActive { get; set; }
    public int DurationInSeconds { get; set; }
    public MediaPlaybackMode PlaybackMode { get; set; }
    public string Message { get; set; }
    public string Voice { get; set; }
    public string Accent { get; set; }
}
