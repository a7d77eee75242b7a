namespace CYVITIX.Service.Datastore.Postgres.Models.User.Settings;

/// <summary>
/// A tenant's user status definition as exchanged outside the tenant_user_statuses table.
/// </summary>
public class StatusSetting
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Colour { get; set; }
    public bool Archived { get; set; }
    public bool IsSelectable { get; set; }
    public bool IsSystem { get; set; }
    public bool IsAvailable { get; set; }
    public bool IsAwayFromDesk { get; set; }
}
