namespace CYVITIX.Service.Datastore.Postgres.Models.Campaign;

/// <summary>
/// An assignee of a campaign, stored in a jsonb list.
/// </summary>
public class Assignee
{
}
