namespace CYVITIX.Service.Datastore.Postgres.Models.Contacts;

/// <summary>
/// Postal address of a contact or account, stored as jsonb.
/// </summary>
public class AddressInformation
{
}
