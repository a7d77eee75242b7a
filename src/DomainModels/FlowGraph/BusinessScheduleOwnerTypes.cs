/*
 * Uppercase strings naming who owns a business schedule: the whole tenant, one team, or one user.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class BusinessScheduleOwnerTypes
    {
        public const string Tenant = "TENANT";
        public const string Team = "TEAM";
        public const string User = "USER";
    }
}
