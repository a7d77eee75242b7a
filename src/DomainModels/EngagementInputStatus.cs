namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Status constants for one input slot of a call engagement job (transcript / audioFeatures /
    /// bookmarks / rcProfile).
    /// </summary>
    public static class EngagementInputStatus
    {
        /// <summary>
        /// Per-slot state stored as text; unavailable and skipped are separate values, distinct
        /// from failed.
        /// </summary>
        public const string Done        = "done";
        public const string Pending     = "pending";
        public const string Failed      = "failed";
        public const string Unavailable = "unavailable";
        public const string Skipped     = "skipped";
    }
}
