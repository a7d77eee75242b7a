/*
 * Event names are kept as exact lowercase, hyphenated strings; C# string equality is
 * case-sensitive, so values must match incoming text character for character.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    /// <summary>
    /// Twilio conference event names posted to the realtime call mutation.
    /// </summary>
    public static class TwilioConferenceCallStatuses
    {
        public const string ParticipantJoin        = "participant-join";
        public const string ParticipantLeave       = "participant-leave";
        public const string ParticipantMute        = "participant-mute";
        public const string ParticipantUnmute      = "participant-unmute";
        /// <summary>
        /// Paired like mute and unmute: each state change has its own on event and off event.
        /// </summary>
        public const string ParticipantHold        = "participant-hold";
        public const string ParticipantUnHold      = "participant-unhold";
        public const string ParticipantSpeechStart = "participant-speech-start";
        public const string ParticipantSpeechStop  = "participant-speech-stop";
        /// <summary>
        /// Conference-level events, as opposed to the per-participant ones above.
        /// </summary>
        public const string ConferenceStart        = "conference-start";
        public const string ConferenceEnd          = "conference-end";
    }
}
