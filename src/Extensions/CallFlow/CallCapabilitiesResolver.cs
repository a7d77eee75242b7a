using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

/// <summary>
/// Resolves call capabilities from license data using feature names.
/// </summary>
public static class CallCapabilitiesResolver
{
    /// <summary>
    /// Feature name constants as stored in the license feature descriptions.
    /// </summary>
    public static class FeatureNames
    {
        public const string QuestionDetection = "Question Detection";
        public const string FormFilling = "Form Filling";
        public const string AIBookmarkDetection = "AI Bookmark Detection";
        public const string CallRecording = "Call Recording";
        public const string CallListening = "Call Listening";
        public const string CallAISummary = "Call AI Summary";
        /// <summary>
        /// Spelled "Contexual" to match the stored license feature description; matching is exact
        /// and case-sensitive, so correcting the spelling here would stop this feature from ever
        /// resolving as enabled.
        /// </summary>
        public const string ContextualAIFeatures = "Contexual AI Features";
        public const string SpeechToTextProcessing = "Speech To Text Processing";
        public const string AutomatedBookmarking = "Automated Bookmarking";
        public const string ManualBookmarking = "Manual Bookmarking";
        public const string RealTimeTranscription = "Real Time Transcription";
        public const string PCIDetection = "PCI Detection";
        public const string RealtimeSummary = "Realtime Summary";
        public const string RealtimeSentiment = "Realtime Sentiment";
        public const string NextSteps = "Next Steps";
        public const string CallEngagement = "Call Engagement";
    }

    /// <summary>
    /// Resolves complete call capabilities from license and user context.
    /// </summary>
    /// <param name="license">The license domain model containing features.</param>
    /// <param name="userRole">The user's role for operation permissions.</param>
    /// <param name="tenantSettings">The tenant settings containing call configuration.</param>
    /// <param name="userPreferences">The user preferences containing individual settings.</param>
    /// <param name="partyRecordAndTranscriptCallsEnabled">
    /// Whether party-side call recording and transcription is authorized, as supplied by the caller.
    /// </param>
    /// <returns>A CallCapabilities object with resolved values.</returns>
    public static CallCapabilities ResolveFromLicense(
        License license,
        RoleType userRole,
        TenantSettings tenantSettings = null,
        UserPreferences userPreferences = null,
        bool partyRecordAndTranscriptCallsEnabled = true)
    {
        // ResolvedAtUtc records when these values were computed, so a stored capability set can be
        // recognised as stale after license or settings change.
        var capabilities = new CallCapabilities
        {
            ResolvedAtUtc = DateTime.UtcNow
        };

        // Resolve tenant-level settings (not license dependent)
        capabilities.RemainingAllowedBookmark = tenantSettings?.TenantCallSettings?.MaxAllowedBookmarks ?? 50;
        // The user's transcription language wins over the tenant default; when both are null the
        // language code stays null.
        capabilities.LanguageCode = userPreferences?.TranscriptionLanguage ?? tenantSettings?.TenantCallSettings?.TranscribeLanguage;

        // Resolve license feature capabilities using feature names
        capabilities.QuestionDetectionEnabled = HasFeature(license, FeatureNames.QuestionDetection, userRole, OperationType.Read);
        capabilities.FormFillingEnabled = HasFeature(license, FeatureNames.FormFilling, userRole, OperationType.Read);
        capabilities.AIBookmarkDetectionEnabled = HasFeature(license, FeatureNames.AIBookmarkDetection, userRole, OperationType.Read);
        capabilities.CallRecordingEnabled = HasFeature(license, FeatureNames.CallRecording, userRole, OperationType.Read);
        capabilities.CallListeningEnabled = HasFeature(license, FeatureNames.CallListening, userRole, OperationType.Read);
        capabilities.CallAISummaryEnabled = HasFeature(license, FeatureNames.CallAISummary, userRole, OperationType.Read);
        capabilities.ContextualAIFeaturesEnabled = HasFeature(license, FeatureNames.ContextualAIFeatures, userRole, OperationType.Read);
        capabilities.SpeechToTextProcessingEnabled = HasFeature(license, FeatureNames.SpeechToTextProcessing, userRole, OperationType.Read);
        capabilities.AutomatedBookmarkingEnabled = HasFeature(license, FeatureNames.AutomatedBookmarking, userRole, OperationType.Read);
        capabilities.ManualBookmarkingEnabled = HasFeature(license, FeatureNames.ManualBookmarking, userRole, OperationType.Read);
        capabilities.RttEnabled = HasFeature(license, FeatureNames.RealTimeTranscription, userRole, OperationType.Read);
        capabilities.PCIDetectionEnabled = HasFeature(license, FeatureNames.PCIDetection, userRole, OperationType.Read);
        capabilities.RealtimeSummaryEnabled = HasFeature(license, FeatureNames.RealtimeSummary, userRole, OperationType.Read);
        capabilities.RealtimeSentimentEnabled = HasFeature(license, FeatureNames.RealtimeSentiment, userRole, OperationType.Read);
        capabilities.NextStepsEnabled = HasFeature(license, FeatureNames.NextSteps, userRole, OperationType.Read);
        capabilities.EngagementEnabled = HasFeature(license, FeatureNames.CallEngagement, userRole, OperationType.Read);

        // Resolve user preference settings (not license dependent)
        capabilities.RecordAndTranscriptCallsEnable = userPreferences?.RecordAndTranscriptCallsEnable ?? true;
        // Defaults to 10 when no user preferences are supplied, the same fallback CreateDefault
        // uses.
        capabilities.SkipCallDurationValue = userPreferences?.SkipCallDurationValue ?? 10;

        // Party-side authorization is supplied by the caller
        capabilities.PartyRecordAndTranscriptCallsEnabled = partyRecordAndTranscriptCallsEnabled;

        // Resolve hold recording policy from tenant settings
        capabilities.PauseRecordingAndTranscriptForCallsOnHold = tenantSettings?.TenantCallSettings?.PauseRecordingAndTranscriptForCallsOnHold ?? false;

        // Tenant and user fallbacks here must stay identical to CreateDefault, or a user with no
        // license would get different defaults from one with a license.
        return capabilities;
    }

    /// <summary>
    /// Checks if a feature is enabled for a specific role and operation.
    /// </summary>
    public static bool HasFeature(License license, string featureName, RoleType userRole, OperationType operation = OperationType.Read)
    {
        // A null license or feature list means no license features, so every license-driven
        // capability resolves to false.
        if (license?.Features == null)
            return false;

        // Only the first enabled feature with this exact description is consulted; a disabled
        // entry with the same name is skipped, and a duplicate enabled entry after the first is
        // ignored.
        var feature = license.Features.FirstOrDefault(f => f.Description == featureName && f.Enabled);
        // A feature grants access only when the role appears in its RoleOperations and that role
        // lists the requested operation; any null link in the chain yields false rather than
        // throwing.
        return feature?.RoleOperations?.FirstOrDefault(ro => ro.RoleType == userRole)?.OperationTypes?.Contains(operation) ?? false;
    }

    /// <summary>
    /// Extension method to resolve capabilities from a license domain model.
    /// </summary>
    public static CallCapabilities ToCallCapabilities(
        this License license,
        RoleType userRole,
        TenantSettings tenantSettings = null,
        UserPreferences userPreferences = null,
        bool partyRecordAndTranscriptCallsEnabled = true)
    {
        // Thin alias; all resolution rules live in ResolveFromLicense.
        return ResolveFromLicense(license, userRole, tenantSettings, userPreferences, partyRecordAndTranscriptCallsEnabled);
    }

    /// <summary>
    /// Creates default capabilities when no license is available.
    /// </summary>
    public static CallCapabilities CreateDefault(
        TenantSettings tenantSettings = null,
        UserPreferences userPreferences = null,
        bool partyRecordAndTranscriptCallsEnabled = true)
    {
        var capabilities = new CallCapabilities
        {
            ResolvedAtUtc = DateTime.UtcNow
        };

        // Resolve tenant-level settings (not license dependent)
        capabilities.RemainingAllowedBookmark = tenantSettings?.TenantCallSettings?.MaxAllowedBookmarks ?? 50;
        // Same precedence as the licensed path: user language first, then tenant default,
        // otherwise null.
        capabilities.LanguageCode = userPreferences?.TranscriptionLanguage ?? tenantSettings?.TenantCallSettings?.TranscribeLanguage;

        // Resolve user preference settings (not license dependent)
        capabilities.RecordAndTranscriptCallsEnable = userPreferences?.RecordAndTranscriptCallsEnable ?? true;
        // Defaults here mirror ResolveFromLicense: bookmarks 50, recording and transcription on,
        // skip duration 10, hold pause off.
        capabilities.SkipCallDurationValue = userPreferences?.SkipCallDurationValue ?? 10;

        // Party-side authorization is supplied by the caller
        capabilities.PartyRecordAndTranscriptCallsEnabled = partyRecordAndTranscriptCallsEnabled;

        // Resolve hold recording policy from tenant settings
        capabilities.PauseRecordingAndTranscriptForCallsOnHold = tenantSettings?.TenantCallSettings?.PauseRecordingAndTranscriptForCallsOnHold ?? false;

        // All feature capabilities remain false (default)

        return capabilities;
    }
}
