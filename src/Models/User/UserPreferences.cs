namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// Per-user call preferences; null values fall back to tenant or built-in defaults.
/// </summary>
public class UserPreferences
{
    public string TranscriptionLanguage { get; set; }
    public bool? RecordAndTranscriptCallsEnable { get; set; }
    public int? SkipCallDurationValue { get; set; }
}
