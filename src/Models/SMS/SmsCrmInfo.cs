namespace CYVITIX.Service.Datastore.Postgres.Models.SMS;

/// <summary>
/// CRM details of an SMS record, stored as jsonb.
/// </summary>
public class SmsCrmInfo
{
}
