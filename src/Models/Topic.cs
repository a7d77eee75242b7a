namespace CYVITIX.Service.Datastore.Postgres.Models;

/// <summary>
/// Topic of a call record, stored as jsonb.
/// </summary>
public class Topic
{
}
