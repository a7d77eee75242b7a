namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// A user taking part in a call record, stored in a jsonb list.
/// </summary>
public class UserInfo
{
}
