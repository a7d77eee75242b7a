namespace CYVITIX.Service.Datastore.Postgres.Models.Management;

/// <summary>
/// SIP details of a client, stored as jsonb.
/// </summary>
public class SipInfo
{
}
