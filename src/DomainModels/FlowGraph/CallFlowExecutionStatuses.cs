/*
 * Uppercase status strings for a call flow run, from running and waiting through completed or
 * failed.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowExecutionStatuses
    {
        public const string Running = "RUNNING";
        public const string Waiting = "WAITING";
        public const string Completed = "COMPLETED";
        public const string Failed = "FAILED";
    }
}
