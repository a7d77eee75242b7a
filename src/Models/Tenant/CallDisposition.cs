namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// One call disposition of a tenant, stored in a jsonb list.
/// </summary>
public class CallDisposition
{
}
