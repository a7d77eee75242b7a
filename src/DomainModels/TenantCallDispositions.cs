using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A tenant's list of call dispositions, kept in one jsonb column.
/// </summary>
public class TenantCallDispositions : Entity
{
    public List<CallDisposition> Dispositions { get; set; }
}
