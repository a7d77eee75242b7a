namespace CYVITIX.Service.Datastore.Postgres.Models;

/// <summary>
/// One audit event of a call record, stored in a jsonb list.
/// </summary>
public class AuditEvent
{
}
