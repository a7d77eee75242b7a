/*
 * Queue distribution strategies; RING_ALL is the only one defined.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowQueueStrategies
    {
        public const string RingAll = "RING_ALL";
    }
}
