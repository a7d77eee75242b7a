/*
 * Checks how a license is turned into call capabilities and how the hold-pause decision is made. A
 * feature is granted only when it is enabled and holds a Read operation for the caller's role.
 * Tenant call settings and user preferences fill the non-flag fields. A null license, a license
 * whose features all fail a check, and `CreateDefault()` must all give the same defaults.
 * `HoldRecordingPolicy.ShouldPause` reads the capabilities when it has them and otherwise falls
 * back to the settings.
 */
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;
using CYVITIX.Service.Datastore.Postgres.Models.Licenses;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using static CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow.CallCapabilitiesResolver;

namespace Datastore.Tests;

public class CallCapabilitiesTests
{
    /// <summary>
    /// The name is stored in `Description` and given one role entry, so one call sets the name,
    /// enabled flag, role and operations that the resolver checks.
    /// </summary>
    private static Feature Feature(string name, bool enabled = true, RoleType role = RoleType.User, params OperationType[] operations) =>
        new() { Description = name, Enabled = enabled, RoleOperations = [new RoleOperation { RoleType = role, OperationTypes = [.. operations] }] };

    /// <summary>
    /// The settings supply 7 bookmarks and turn on pausing while on hold. Their "en-US" language is
    /// expected to lose to the user's preference.
    /// </summary>
    private static readonly TenantSettings Settings = new()
    {
        TenantCallSettings = new TenantCallSettings { MaxAllowedBookmarks = 7, TranscribeLanguage = "en-US", PauseRecordingAndTranscriptForCallsOnHold = true }
    };

    [Fact]
    public void ResolveFromLicense_GrantsLicensedFeaturesAndTakesSettingsAndPreferences()
    {
        var license = new License
        {
            Features =
            [
                Feature(FeatureNames.RealTimeTranscription, operations: OperationType.Read),
                Feature(FeatureNames.ContextualAIFeatures, operations: [OperationType.Read, OperationType.Write]),
                Feature(FeatureNames.CallRecording, operations: OperationType.Read),
            ]
        };
        var preferences = new UserPreferences { TranscriptionLanguage = "de-DE", RecordAndTranscriptCallsEnable = false, SkipCallDurationValue = 3 };

        // Expected results: bookmarks 7 come from the settings, while "de-DE", false and 3 come
        // from the preferences. The party flag comes from the argument.
        var capabilities = license.ToCallCapabilities(RoleType.User, Settings, preferences, partyRecordAndTranscriptCallsEnabled: false);

        Assert.True(capabilities.RttEnabled);
        Assert.True(capabilities.ContextualAIFeaturesEnabled);
        Assert.True(capabilities.CallRecordingEnabled);
        // Call listening is absent from this license, so it stays off.
        Assert.False(capabilities.CallListeningEnabled);
        Assert.Equal((7, "de-DE", false, 3, false, true),
            (capabilities.RemainingAllowedBookmark, capabilities.LanguageCode, capabilities.RecordAndTranscriptCallsEnable,
             capabilities.SkipCallDurationValue, capabilities.PartyRecordAndTranscriptCallsEnabled, capabilities.PauseRecordingAndTranscriptForCallsOnHold));
        // Capabilities that are present decide the outcome, even against null settings. A fresh
        // `CallCapabilities` gives false even though the settings say true, and only null
        // capabilities fall back to the settings.
        Assert.True(HoldRecordingPolicy.ShouldPause(capabilities, null));
        Assert.False(HoldRecordingPolicy.ShouldPause(new CallCapabilities(), Settings));
        Assert.True(HoldRecordingPolicy.ShouldPause(null, Settings));
    }

    [Fact]
    public void ResolveFromLicense_GrantsNothingTheLicenseDoesNotHold()
    {
        // Each feature fails a different check: it is disabled, granted only to Admin, holds Write
        // without Read, or uses a literal name in place of the `FeatureNames` constant.
        var license = new License
        {
            Features =
            [
                Feature(FeatureNames.RealTimeTranscription, enabled: false, operations: OperationType.Read),
                Feature(FeatureNames.CallRecording, role: RoleType.Admin, operations: OperationType.Read),
                Feature(FeatureNames.CallListening, operations: OperationType.Write),
                Feature("Contextual AI Features", operations: OperationType.Read),
            ]
        };

        // A failing license, a null license and the defaults must all yield 50 bookmarks, a null
        // language, recording on, skip 10 and no pause.
        foreach (var capabilities in new[] { license.ToCallCapabilities(RoleType.User), ResolveFromLicense(null, RoleType.Admin), CreateDefault() })
        {
            // Every property whose name ends in `Enabled` is checked except the party flag, so a
            // newly added flag is covered automatically. Each such property must be a bool, or the
            // cast throws.
            var granted = typeof(CallCapabilities).GetProperties()
                .Where(p => p.Name.EndsWith("Enabled") && p.Name != nameof(CallCapabilities.PartyRecordAndTranscriptCallsEnabled))
                .Where(p => (bool)p.GetValue(capabilities)!)
                .Select(p => p.Name);
            Assert.Empty(granted);
            Assert.Equal((50, null, true, 10, false),
                (capabilities.RemainingAllowedBookmark, capabilities.LanguageCode, capabilities.RecordAndTranscriptCallsEnable,
                 capabilities.SkipCallDurationValue, capabilities.PauseRecordingAndTranscriptForCallsOnHold));
        }
        // The Admin-only recording feature is found for Admin, so the User request above failed on
        // the role alone.
        Assert.True(HasFeature(license, FeatureNames.CallRecording, RoleType.Admin));
    }
}
