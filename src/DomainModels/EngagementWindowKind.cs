namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Allowed values for the windowKind dimension of an engagement output: the scoring
    /// window and the analytics chart window.
    /// </summary>
    public static class EngagementWindowKind
    {
        /// <summary>
        /// Outputs are partitioned by these values, so a new kind needs matching consumers.
        /// </summary>
        public const string Scoring = "scoring";
        public const string Chart   = "chart";
    }
}
