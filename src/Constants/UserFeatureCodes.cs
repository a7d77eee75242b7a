/*
 * Lowercase, mostly hyphenated codes held as constants; constant names do not always mirror the
 * strings, so reference the constant rather than retyping the value.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    /// <summary>
    /// Canonical feature codes stored as raw strings and representing platform
    /// capabilities (e.g. "rp4s-twilio", "rocketscribe").
    /// </summary>
    public static class UserFeatureCodes
    {
        public const string TelnyxVoip       = "telnyx-voip";
        /// <summary>
        /// A single token with no hyphen, unlike most codes here.
        /// </summary>
        public const string Rcca             = "rcca";
        public const string RocketScribe     = "rocketscribe";
        public const string Rp4sTwilio       = "rp4s-twilio";
        public const string Rp4sRocketPbx    = "rp4s-rocketpbx";
        public const string VoipRocketPbx    = "voip-rocketpbx";
        public const string RocketVideo      = "rocket-video";
        public const string RocketCell       = "rocket-cell";
        /// <summary>
        /// The value splits its words with a hyphen, though the constant name does not.
        /// </summary>
        public const string Threecx          = "three-cx";
        public const string FiveNine         = "five-nine";
    }
}
