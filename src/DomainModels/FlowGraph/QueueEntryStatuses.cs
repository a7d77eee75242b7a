/*
 * Uppercase status strings for an entry in a call queue; multi-word values use underscores, as in
 * TIMED_OUT, so compare against these constants rather than retyping them.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class QueueEntryStatuses
    {
        public const string Waiting = "WAITING";
        public const string Offered = "OFFERED";
        public const string Connected = "CONNECTED";
        public const string Abandoned = "ABANDONED";
        public const string TimedOut = "TIMED_OUT";
        public const string Overflowed = "OVERFLOWED";
        public const string Cancelled = "CANCELLED";
    }
}
