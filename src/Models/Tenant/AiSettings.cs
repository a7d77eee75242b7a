namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// AI settings of a tenant, stored as jsonb.
/// </summary>
public class AiSettings
{
}
