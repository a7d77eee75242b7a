namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
	/// <summary>
	/// Per-call job status values for the fan-out orchestrator.
	/// </summary>
	public static class CallEngagementJobStatus
	{
		/// <summary>Recording has been archived for this call but engagement has not started.</summary>
		public const string Waiting = "waiting";

		/// <summary>Engagement is computing — partial or final.</summary>
		public const string Scoring = "scoring";

		/// <summary>At least one output produced (partial).</summary>
		public const string ScoredPartial = "scored_partial";

		/// <summary>Final state — every available output is done.</summary>
		public const string Scored = "scored";

		/// <summary>Failed at ingest or scoring.</summary>
		public const string Failed = "failed";

		/// <summary>Dropped because the call's user has an inactive license.</summary>
		public const string SkippedUnlicensed = "skipped_unlicensed";

		/// <summary>Dropped because no learning package had an active version when the call closed.</summary>
		public const string SkippedNoContent = "skipped_no_content";
	}
}
