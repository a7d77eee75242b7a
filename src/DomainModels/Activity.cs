/*
 * Records an activity by its type and the identifier of related content.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class Activity : Entity
{
    public ActivityType? ActivityType { get; set; }

    public string? ContentId { get; set; }
}
