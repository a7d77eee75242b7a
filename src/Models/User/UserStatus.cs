namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// A user's current status; Id is the id of the tenant_user_statuses row as text.
/// </summary>
public class UserStatus
{
    public string Id { get; set; }
}
