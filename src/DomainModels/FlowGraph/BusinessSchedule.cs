using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// A weekly timetable owned by the tenant or assigned to another owner.
/// </summary>
public class BusinessSchedule : EntityIdentity
{
    /// <summary>
    /// Owner type defaults to "TENANT" and the time zone defaults to an IANA id. Both are free
    /// strings, so any value is accepted at this layer.
    /// </summary>
    public string OwnerType { get; set; } = "TENANT";
    public string OwnerId { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string TimeZone { get; set; } = "Europe/London";
    public bool IsActive { get; set; } = true;
    public bool IsDefault { get; set; }
}
