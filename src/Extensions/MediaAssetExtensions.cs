using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Voicemails;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    /// <summary>
    /// Extension methods to convert between MediaAsset and legacy Voicemail models.
    /// Used during the transition period to maintain backwards compatibility.
    /// </summary>
    public static class MediaAssetExtensions
    {
        /// <summary>
        /// Converts a MediaAsset to a legacy Voicemail model.
        /// </summary>
        public static Voicemail ToVoicemail(this MediaAsset asset)
        {
            // In TTS mode the spoken text is exposed through AudioUrl, so the voicemail's AudioUrl
            // may hold a message rather than a link.
            var isTtsMode = asset.PlaybackMode == MediaPlaybackMode.Tts;

            return new Voicemail
            {
                Id = asset.Id.ToString(),
                AudioUrl = isTtsMode ? asset.Message ?? asset.AudioUrl ?? string.Empty : asset.AudioUrl ?? string.Empty,
                IsActive = asset.IsActive,
                DurationInSeconds = asset.DurationInSeconds,
                PlaybackMode = asset.PlaybackMode,
                Message = asset.Message,
                Voice = asset.Voice,
                Accent = asset.Accent
            };
        }

        /// <summary>
        /// Converts a collection of MediaAssets to legacy Voicemail models.
        /// </summary>
        public static List<Voicemail> ToVoicemails(this IEnumerable<MediaAsset> assets)
        {
            return assets.Select(a => a.ToVoicemail()).ToList();
        }

        /// <summary>
        /// Converts a legacy Voicemail to a MediaAsset.
        /// </summary>
        public static MediaAsset ToMediaAsset(
            this Voicemail voicemail,
            string tenantCode,
            MediaOwnerType ownerType,
            string ownerId)
        {
            // An unparsable or empty Id gets a fresh Guid, so converting the same voicemail twice
            // can produce two different ids.
            var playbackMode = voicemail.PlaybackMode;

            // Backward compat: old data stored TTS text in AudioUrl with UseTextToSpeech=false
            if (playbackMode == MediaPlaybackMode.Recorded &&
                voicemail.DurationInSeconds == 0 &&
                !string.IsNullOrEmpty(voicemail.AudioUrl) &&
                !voicemail.AudioUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                // A zero duration plus non-"http" text marks AudioUrl as holding TTS text, so the
                // mode is switched before the fields below are chosen.
                playbackMode = MediaPlaybackMode.Tts;
            }

            return new MediaAsset
            {
                Id = Guid.TryParse(voicemail.Id, out var parsedId) ? parsedId : Guid.NewGuid(),
                TenantCode = tenantCode,
                OwnerType = ownerType,
                OwnerId = ownerId,
                Purpose = MediaPurpose.Voicemail,
                PlaybackMode = playbackMode,
                AudioUrl = playbackMode == MediaPlaybackMode.Tts ? null : voicemail.AudioUrl,
                Message = playbackMode == MediaPlaybackMode.Tts ? voicemail.Message ?? voicemail.AudioUrl : voicemail.Message,
                Voice = playbackMode == MediaPlaybackMode.Tts ? (string.IsNullOrWhiteSpace(voicemail.Voice) ? "man" : voicemail.Voice) : voicemail.Voice,
                Accent = playbackMode == MediaPlaybackMode.Tts ? (string.IsNullOrWhiteSpace(voicemail.Accent) ? "en-GB" : voicemail.Accent) : voicemail.Accent,
                DurationInSeconds = voicemail.DurationInSeconds,
                IsActive = voicemail.IsActive
            };
        }
    }
}
