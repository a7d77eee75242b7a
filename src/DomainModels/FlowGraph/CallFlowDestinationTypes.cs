/*
 * Uppercase target kinds a call flow can route to, with underscores between words as in
 * HUNT_GROUP.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowDestinationTypes
    {
        public const string Org = "ORG";
        public const string Team = "TEAM";
        public const string HuntGroup = "HUNT_GROUP";
        public const string User = "USER";
        public const string Campaign = "CAMPAIGN";
    }
}
