namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    /// <summary>
    /// Stable string identifiers for user-selected VoIP provider backends.
    /// </summary>
    public static class VoipProviders
    {
        /// <summary>
        /// Provider ids are persisted as lowercase text; keep the values stable.
        /// </summary>
        public const string Telnyx = "telnyx";
    }
}
