namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Status constants for a single row in call_engagement_v2_table (v2 analog of call_analysis).
    /// </summary>
    public static class CallEngagementStatus
    {
        /// <summary>
        /// A row is first written as partial and later as final; the values are stored as text.
        /// </summary>
        public const string Partial = "partial";
        public const string Final   = "final";
    }
}
