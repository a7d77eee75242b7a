/*
 * Names the two knowledge providers as constants and gathers both into the read-only All
 * collection, in declaration order.
 */
using System.Collections.Generic;

namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    public static class KnowledgeProviderNames
    {
        public const string AgentSearch = "AgentSearch";
        public const string PgVector    = "PgVector";

        public static readonly IReadOnlyCollection<string> All = [AgentSearch, PgVector];
    }
}
