namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// Call settings of a tenant; a null MaxAllowedBookmarks means the built-in default.
/// </summary>
public class TenantCallSettings
{
    public int? MaxAllowedBookmarks { get; set; }
    public string TranscribeLanguage { get; set; }
    public bool PauseRecordingAndTranscriptForCallsOnHold { get; set; }
}
