using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A refresh token issued to a user on one device.
/// </summary>
public class RefreshToken : EntityV2
{
    public string UserId { get; set; }
    public Guid DeviceId { get; set; }

    public virtual User User { get; set; }
    public virtual UserDevice Device { get; set; }
}
