/*
 * One app install on a user's device, recording the device and app type, app version, an optional
 * name and push token, and when it was last seen. It links back to its User and to its refresh
 * tokens.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class UserDevice : EntityV2
{
    public string UserId { get; set; } = string.Empty;
    public Guid DeviceId { get; set; }
    public DeviceType DeviceType { get; set; }
    public AppType AppType { get; set; }
    public string AppVersion { get; set; } = string.Empty;
    public string? DeviceName { get; set; }
    public string? PushToken { get; set; }
    public DateTime? LastSeenAt { get; set; }

    public virtual User? User { get; set; }
    public virtual ICollection<RefreshToken>? RefreshTokens { get; set; }
}
