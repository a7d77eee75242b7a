using System.Security.Cryptography;
using CYVITIX.Service.Datastore.Postgres.Services.Security;
using Microsoft.Extensions.DependencyInjection;

namespace Datastore.Tests;

/// <summary>
/// Checks IFieldEncryptor from a per-test host: base64 envelopes that round-trip, and pass-through
/// of inputs that do not hold an envelope.
/// </summary>
public class SecurityTests : IDisposable
{
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    private IFieldEncryptor Encryptor(IServiceScope scope) => _host.Get<IFieldEncryptor>(scope);

    [Fact]
    public async Task EncryptThenDecrypt_RoundTripsUnderTheConfiguredKey()
    {
        await using var scope = _host.Scope();
        var encryptor = Encryptor(scope);

        var first = encryptor.Encrypt("héllo");
        var second = encryptor.Encrypt("héllo");

        // Encrypting the same text twice gives different output, so each call adds something
        // random.
        Assert.NotEqual(first, second);
        // The expected size is a 12-byte prefix, the 6 UTF-8 bytes of "héllo" (é takes two), and a
        // 16-byte suffix.
        Assert.Equal(12 + 6 + 16, Convert.FromBase64String(first).Length);
        Assert.Equal("héllo", encryptor.Decrypt(first));
        Assert.Equal("héllo", encryptor.Decrypt(second));

        var tampered = Convert.FromBase64String(first);
        // Flipping the low bit of byte 12, the first byte after the prefix, must make Decrypt
        // throw instead of returning altered text.
        tampered[12] ^= 1;
        Assert.ThrowsAny<CryptographicException>(() => encryptor.Decrypt(Convert.ToBase64String(tampered)));
    }

    /// <summary>
    /// Each of these values is expected to come back unchanged, null included.
    /// </summary>
    [Theory]
    [InlineData("plain text, not base64")]
    [InlineData("c2hvcnQ=")]
    [InlineData("")]
    [InlineData(null)]
    public async Task Decrypt_PassesThroughValuesThatAreNoEnvelope(string value)
    {
        await using var scope = _host.Scope();
        Assert.Equal(value, Encryptor(scope).Decrypt(value));
    }
}
