namespace CYVITIX.Service.Datastore.Postgres.Models.Licenses;

/// <summary>
/// A license feature, matched by Description, with the operations each role may perform.
/// </summary>
public class Feature
{
    public string Description { get; set; }
    public bool Enabled { get; set; }
    public List<RoleOperation> RoleOperations { get; set; }
}
