namespace CYVITIX.Service.Datastore.Postgres.Models.MetaData;

/// <summary>
/// Links a call record to its CRM object and the CRM task logged for the call.
/// </summary>
public class CRMLinkData
{
    public string CRMObjectId { get; set; }
    public string CallTaskRemoteId { get; set; }
}
