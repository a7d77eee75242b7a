namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

/// <summary>
/// Access entry of a sharing request, stored in a jsonb list.
/// </summary>
public class AccessInfo
{
}
