namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// VoIP details of a user, stored as jsonb.
/// </summary>
public class VoipUserDetails
{
}
