namespace CYVITIX.Service.Datastore.Postgres.Models.LocalNumbers;

/// <summary>
/// A local number of a tenant's call settings, stored in a jsonb list.
/// </summary>
public class LocalNumber
{
}
