using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A phone number owned by the tenant and who, if anyone, uses it.
/// </summary>
public class TenantPhoneNumber : Entity
{
    public string PhoneNumber { get; set; }
    public string PhoneType { get; set; }
    public string AllocationType { get; set; }
    public bool? IsUsed { get; set; }
    public PhoneNumberUsageType UsedByType { get; set; }
    public string UsedById { get; set; }
    public string RouteDestinationId { get; set; }
    public PbxSyncInfo PbxSyncInfo { get; set; }

    /// <summary>
    /// The loaded user or team that uses the number; not stored.
    /// </summary>
    [NotMapped]
    public object Callee { get; set; }
}
