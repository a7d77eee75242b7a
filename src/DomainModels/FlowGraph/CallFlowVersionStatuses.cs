/*
 * Lifecycle labels for a call flow version: draft, published or archived, all in uppercase.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowVersionStatuses
    {
        public const string Draft = "DRAFT";
        public const string Published = "PUBLISHED";
        public const string Archived = "ARCHIVED";
    }
}
