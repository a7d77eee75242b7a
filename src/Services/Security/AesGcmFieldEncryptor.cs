/*
 * Encrypts and decrypts single string values with AES-GCM under one 256-bit key, which is read
 * from configuration when the object is built. Encrypt returns Base64 of a random nonce, the
 * ciphertext and the tag. Decrypt unpacks that same layout. Decrypt returns its input unchanged
 * when the input is empty, is not Base64, or is shorter than the envelope minimum. Each call
 * creates its own AesGcm instance, so calls share only the key bytes.
 */
using System;
using static System.Buffer;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Options;

namespace CYVITIX.Service.Datastore.Postgres.Services.Security;

public sealed class AesGcmFieldEncryptor : IFieldEncryptor
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    private readonly byte[] _key;

    public AesGcmFieldEncryptor(IOptions<SecurityOptions> options)
    {
        var base64 = options.Value.FieldEncryptionKey;

        if (string.IsNullOrEmpty(base64))
        {
            throw new InvalidOperationException(
                "Security:FieldEncryptionKey is not configured. " +
                "Provide a Base64-encoded 256-bit key in appsettings or environment variable SECURITY__FIELDENCRYPTIONKEY.");
        }

        _key = Convert.FromBase64String(base64);

        // Convert.FromBase64String throws FormatException on bad Base64 before this check runs. A
        // key that decodes to 24 bytes (AES-192) is rejected here.
        if (_key.Length != 32)
        {
            throw new InvalidOperationException(
                $"FieldEncryptionKey must be exactly 256 bits (32 bytes). Got {_key.Length} bytes.");
        }
    }

    public string Encrypt(string plaintext)
    {
        if (string.IsNullOrEmpty(plaintext))
        {
            return plaintext;
        }

        var plainBytes = Encoding.UTF8.GetBytes(plaintext);
        var nonce      = new byte[NonceSize];
        // A fresh random nonce on every call means that encrypting the same text twice gives
        // different output.
        RandomNumberGenerator.Fill(nonce);

        // GCM adds no padding, so the ciphertext is the same length as the UTF-8 bytes. For
        // example, "abc" gives 3 bytes, a 31-byte envelope and 44 Base64 characters.
        var cipherBytes = new byte[plainBytes.Length];
        var tag         = new byte[TagSize];

        using var gcm = new AesGcm(_key, TagSize);
        gcm.Encrypt(nonce, plainBytes, cipherBytes, tag);

        // Pack: [12 bytes nonce][N bytes ciphertext][16 bytes tag]
        var packed = new byte[NonceSize + cipherBytes.Length + TagSize];
        BlockCopy(nonce, 0, packed, 0, NonceSize);
        BlockCopy(cipherBytes, 0, packed, NonceSize, cipherBytes.Length);
        BlockCopy(tag, 0, packed, NonceSize + cipherBytes.Length, TagSize);

        return Convert.ToBase64String(packed);
    }

    public string Decrypt(string ciphertext)
    {
        if (string.IsNullOrEmpty(ciphertext))
        {
            return ciphertext;
        }

        byte[] packed;
        try
        {
            packed = Convert.FromBase64String(ciphertext);
        }
        catch (FormatException)
        {
            // Value is not Base64 — treat as plaintext.
            return ciphertext;
        }

        var minimumLength = NonceSize + TagSize; // ciphertext can be empty, but envelope must be ≥ 28
        if (packed.Length < minimumLength)
        {
            // Too short to be an encrypted envelope — return as-is.
            return ciphertext;
        }

        var nonce       = new byte[NonceSize];
        var tag         = new byte[TagSize];
        // A 31-byte envelope leaves 3 bytes here, and a 28-byte envelope leaves an empty array.
        var cipherBytes = new byte[packed.Length - NonceSize - TagSize];

        BlockCopy(packed, 0,               nonce,       0, NonceSize);
        BlockCopy(packed, NonceSize,       cipherBytes, 0, cipherBytes.Length);
        BlockCopy(packed, NonceSize + cipherBytes.Length, tag, 0, TagSize);

        var plainBytes = new byte[cipherBytes.Length];

        using var gcm = new AesGcm(_key, TagSize);
        gcm.Decrypt(nonce, cipherBytes, tag, plainBytes);  // throws AuthenticationTagMismatchException on tamper

        return Encoding.UTF8.GetString(plainBytes);
    }
}
