namespace CYVITIX.Service.Datastore.Postgres.Services.Security;

/// <summary>
/// Bound from the "Security" configuration section; the key is read once when the encryptor is
/// constructed.
/// </summary>
public class SecurityOptions
{
    public const string SectionName = "Security";

    /// <summary>
    /// Base64-encoded 256-bit (32 bytes) AES-GCM key for column encryption.
    /// Generate once per environment with:
    ///   [Convert]::ToBase64String([RandomNumberGenerator]::GetBytes(32))
    /// Store in User Secrets (Development) or environment variable
    /// SECURITY__FIELDENCRYPTIONKEY (Production). Never commit in appsettings.json.
    /// </summary>
    public string FieldEncryptionKey { get; set; } = string.Empty;

    /// <summary>
    /// Retired previous key.
    /// </summary>
    public string? FieldEncryptionKeyPrevious { get; set; }
}
