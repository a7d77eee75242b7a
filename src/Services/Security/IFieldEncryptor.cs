namespace CYVITIX.Service.Datastore.Postgres.Services.Security;

/// <summary>
/// Encrypt output must round-trip through Decrypt; null and empty pass through both unchanged.
/// </summary>
public interface IFieldEncryptor
{
    /// <summary>Returns Base64(nonce[12] + ciphertext + tag[16])</summary>
    string Encrypt(string plaintext);

    /// <summary>Accepts Base64(nonce + ciphertext + tag) and returns plaintext</summary>
    string Decrypt(string ciphertext);
}
