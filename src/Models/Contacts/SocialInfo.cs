namespace CYVITIX.Service.Datastore.Postgres.Models.Contacts;

/// <summary>
/// One social profile of a contact, stored in a jsonb list.
/// </summary>
public class SocialInfo
{
}
