namespace CYVITIX.Service.Datastore.Postgres.Models.Insights;

/// <summary>
/// Daily call insight of a user for one call direction, stored as jsonb.
/// </summary>
public class CallInsights
{
}
