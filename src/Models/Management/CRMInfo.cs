namespace CYVITIX.Service.Datastore.Postgres.Models.Management;

/// <summary>
/// CRM connection details of a client.
/// </summary>
public class CRMInfo
{
    public string RemoteId { get; set; }
    public string ZitadelSfClientId { get; set; }
}
