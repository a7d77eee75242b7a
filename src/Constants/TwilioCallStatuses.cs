/*
 * Holds the lowercase call status strings, several of them hyphenated, that a call's status text
 * is compared against. Because they are const strings, callers can use them in switch cases and
 * attribute arguments, and a plain comparison with incoming text is case-sensitive.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    /// <summary>
    /// Constants for Twilio call status values
    /// </summary>
    public static class TwilioCallStatuses
    {
        public const string Created = "created";
        public const string InProgress = "in-progress";
        public const string NoAnswer = "no-answer";
        public const string Queued = "queued";
        public const string Paused = "paused";
        public const string Ringing = "ringing";
        public const string Canceled = "canceled";
        public const string Completed = "completed";
        public const string Busy = "busy";
        public const string Failed = "failed";
        public const string Initiated = "initiated";
        public const string Voicemail = "voicemail";
        public const string Diverted = "diverted";
    }
}
