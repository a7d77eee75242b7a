namespace CYVITIX.Service.Datastore.Postgres.Models.User;

/// <summary>
/// A user's live connection state: the user's id and the clients the user is connected from.
/// </summary>
public class UserOnlineStatus
{
    public string Id { get; set; }
    public List<string> ConnectedClients { get; set; } = new();
}
