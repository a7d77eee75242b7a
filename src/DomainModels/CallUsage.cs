/*
 * Defines an entity type that adds no members to Entity.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class CallUsage : Entity
    {
        /// <summary>
        /// Does nothing beyond the implicit base Entity constructor call.
        /// </summary>
        public CallUsage()
        {
        }
    }
}
