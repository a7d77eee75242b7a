/*
 * Uppercase levels at which a call flow is defined: user, team, org or campaign.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowScopes
    {
        public const string User = "USER";
        public const string Team = "TEAM";
        public const string Org = "ORG";
        public const string Campaign = "CAMPAIGN";
    }
}
