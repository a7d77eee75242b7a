namespace CYVITIX.Service.Datastore.Postgres.Models.Management;

/// <summary>
/// License details of a client, stored as jsonb.
/// </summary>
public class LicenseInfo
{
}
