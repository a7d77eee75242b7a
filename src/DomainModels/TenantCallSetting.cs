using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.LocalNumbers;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A tenant's call settings row holding its local numbers as jsonb.
/// </summary>
public class TenantCallSetting : Entity
{
    public List<LocalNumber> LocalNumbers { get; set; }
}
