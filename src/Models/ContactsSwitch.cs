namespace CYVITIX.Service.Datastore.Postgres.Models;

/// <summary>
/// One change of contact during a call record, stored in a jsonb list.
/// </summary>
public class ContactsSwitch
{
}
