namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// Identity-provider details of a user, stored as jsonb.
/// </summary>
public class AuthInfo
{
    public string ProviderUserId { get; set; }
}
