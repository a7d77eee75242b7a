using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Licenses;

/// <summary>
/// The operations one role may perform on a license feature.
/// </summary>
public class RoleOperation
{
    public RoleType RoleType { get; set; }
    public List<OperationType> OperationTypes { get; set; }
}
