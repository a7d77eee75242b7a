/*
 * Tests the media asset service's voicemail greetings against PostgreSQL. Each test takes its own
 * random tenant, and every service call goes through the Greetings helpers, which open a new scope
 * per call. Each step therefore sees only what earlier steps saved. The tests cover which greeting
 * is active after syncing, switching, soft deletion and deactivation, how legacy text in AudioUrl
 * is stored, and grouping by owner.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Voicemails;
using CYVITIX.Service.Datastore.Postgres.Services;

namespace Datastore.Tests;

public class MediaAssetTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;

    public MediaAssetTests(DatabaseFixture database) => _host = database.Host;

    private static string Tenant() => "t" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>
    /// The scope is disposed only after the call's task completes, so the service is not used
    /// beyond its scope.
    /// </summary>
    private async Task<T> Greetings<T>(Func<IMediaAssetService, Task<T>> call)
    {
        await using var scope = _host.Scope();
        return await call(_host.Get<IMediaAssetService>(scope));
    }

    /// <summary>
    /// Wraps a Task-only call and returns 0 just to reuse the generic overload.
    /// </summary>
    private Task Greetings(Func<IMediaAssetService, Task> call) => Greetings(async s => { await call(s); return 0; });

    /// <summary>
    /// Each greeting gets a new Id, so separate syncs are separate greetings.
    /// </summary>
    private static Voicemail Greeting(string url) => new() { Id = Guid.NewGuid().ToString(), AudioUrl = url, DurationInSeconds = 4 };

    [Fact]
    public async Task SyncedGreeting_IsTheActiveOne_UntilAnotherIsMadeActive()
    {
        var t = Tenant();
        Voicemail first = Greeting("https://audio/1.wav"), second = Greeting("https://audio/2.wav");
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "u1", first));
        // Syncing a second greeting makes it the active one in place of the first.
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "u1", second));

        var active = await Greetings(s => s.GetActiveVoicemailAsync(t, MediaOwnerType.User, "u1"));
        Assert.Equal((second.Id, "https://audio/2.wav"), (active.Id, active.AudioUrl));
        Assert.Equal("https://audio/2.wav", await Greetings(s => s.GetActiveVoicemailUrlAsync(t, MediaOwnerType.User, "u1")));
        // The owner type is part of the lookup: the same owner id under Team has no greeting.
        Assert.Null(await Greetings(s => s.GetActiveVoicemailUrlAsync(t, MediaOwnerType.Team, "u1")));

        await Greetings(s => s.SetActiveByIdAsync(t, MediaOwnerType.User, "u1", first.Id));
        var all = await Greetings(s => s.GetVoicemailsAsync(t, MediaOwnerType.User, "u1"));
        // Switching leaves exactly one greeting active and keeps both rows.
        Assert.Equal(new[] { first.Id }, all.Where(v => v.IsActive).Select(v => v.Id));
        Assert.Equal(2, all.Count);
        Assert.Equal("https://audio/1.wav", await Greetings(s => s.GetActiveVoicemailUrlAsync(t, MediaOwnerType.User, "u1")));
    }

    [Fact]
    public async Task SoftDeleteAndDeactivate_LeaveNoActiveGreeting()
    {
        var t = Tenant();
        Voicemail kept = Greeting("https://audio/k.wav"), removed = Greeting("https://audio/r.wav");
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.Team, "team", kept));
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.Team, "team", removed));

        // The removed greeting was synced last and so was active. Soft-deleting it leaves none
        // active, because the kept greeting is not promoted.
        await Greetings(s => s.SoftDeleteByIdAsync(t, MediaOwnerType.Team, "team", removed.Id));
        Assert.Equal(new[] { kept.Id }, (await Greetings(s => s.GetVoicemailsAsync(t, MediaOwnerType.Team, "team"))).Select(v => v.Id));
        Assert.Null(await Greetings(s => s.GetActiveVoicemailAsync(t, MediaOwnerType.Team, "team")));

        await Greetings(s => s.SetActiveByIdAsync(t, MediaOwnerType.Team, "team", kept.Id));
        await Greetings(s => s.DeactivateVoicemailsAsync(t, MediaOwnerType.Team, "team"));
        Assert.Null(await Greetings(s => s.GetActiveVoicemailAsync(t, MediaOwnerType.Team, "team")));
    }

    [Fact]
    public async Task SyncingTheSameGreetingAgain_AfterAllWereSwitchedOff_MakesItActive()
    {
        var t = Tenant();
        var greeting = Greeting("https://audio/again.wav");
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "u2", greeting));
        await Greetings(s => s.DeactivateVoicemailsAsync(t, MediaOwnerType.User, "u2"));

        // Re-syncing the same Id reactivates the existing row rather than adding a second one, as
        // the single result shows.
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "u2", greeting));

        Assert.Equal(greeting.Id, (await Greetings(s => s.GetActiveVoicemailAsync(t, MediaOwnerType.User, "u2")))?.Id);
        Assert.Single(await Greetings(s => s.GetVoicemailsAsync(t, MediaOwnerType.User, "u2")));
    }

    [Fact]
    public async Task LegacyTextInAudioUrl_IsStoredAsTextToSpeech()
    {
        var t = Tenant();
        // Plain text in AudioUrl with Recorded mode is expected to come back as Tts, with the text
        // in Message and the voice "man". The active-URL lookup then returns that text.
        var legacy = new Voicemail { Id = Guid.NewGuid().ToString(), AudioUrl = "Please leave a message", PlaybackMode = MediaPlaybackMode.Recorded };
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "u3", legacy));

        var active = await Greetings(s => s.GetActiveVoicemailAsync(t, MediaOwnerType.User, "u3"));
        Assert.Equal((MediaPlaybackMode.Tts, "Please leave a message", "man"), (active.PlaybackMode, active.Message, active.Voice));
        Assert.Equal("Please leave a message", await Greetings(s => s.GetActiveVoicemailUrlAsync(t, MediaOwnerType.User, "u3")));
    }

    [Fact]
    public async Task GetVoicemailsByOwnerIds_GroupsByOwner()
    {
        var t = Tenant();
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "a", Greeting("https://audio/a.wav")));
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "b", Greeting("https://audio/b1.wav")));
        await Greetings(s => s.SyncVoicemailAsync(t, MediaOwnerType.User, "b", Greeting("https://audio/b2.wav")));
        // This greeting belongs to another tenant and must not appear under owner "a".
        await Greetings(s => s.SyncVoicemailAsync(Tenant(), MediaOwnerType.User, "a", Greeting("https://audio/other.wav")));

        // Owner "c" has no greetings and is absent from the result. Within "b", the greeting
        // synced most recently comes first.
        var byOwner = await Greetings(s => s.GetVoicemailsByOwnerIdsAsync(t, MediaOwnerType.User, new[] { "a", "b", "c" }));
        Assert.Equal(new[] { ("a", 1), ("b", 2) }, byOwner.OrderBy(p => p.Key).Select(p => (p.Key, p.Value.Count)));
        Assert.Equal("https://audio/b2.wav", byOwner["b"][0].AudioUrl);
    }
}
