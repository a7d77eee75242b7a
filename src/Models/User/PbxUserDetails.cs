namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// PBX details of a user, stored as jsonb.
/// </summary>
public class PbxUserDetails
{
}
