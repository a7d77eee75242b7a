namespace CYVITIX.Service.Datastore.Postgres.Models.Management;

/// <summary>
/// VoIP provider details of a client, stored as jsonb.
/// </summary>
public class VoipInfo
{
}
