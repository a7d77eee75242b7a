namespace CYVITIX.Service.Datastore.Postgres.Models.Actions;

/// <summary>
/// Represents a serializable action item for storage or transfer.
/// </summary>
public class ActionItem
{
    /// <summary>
    /// A fresh GUID is assigned per instance unless one is set.
    /// </summary>
    public string ActionId { get; set; } = $"{Guid.NewGuid()}";
    public string ActionType { get; set; } = string.Empty;
    /// <summary>
    /// Id of whatever triggered the action, while ReferenceId points at the record it concerns.
    /// </summary>
    public string ActionTriggerId { get; set; } = string.Empty;
    public string ReferenceId { get; set; } = string.Empty;
    public string RemoteId { get; set; } = string.Empty;
}
