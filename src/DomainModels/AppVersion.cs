/*
 * Holds version data for one app and device type: the latest and minimum versions, a changelog and
 * a store link.
 */
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.AppVersion;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class AppVersion : EntityV2
{
    public AppType AppType { get; set; }
    public DeviceType DeviceType { get; set; }
    /// <summary>
    /// LatestVersion and StoreUrl have no initializer, so they stay null until set.
    /// </summary>
    public string LatestVersion { get; set; }
    public string MinimumVersion { get; set; } = string.Empty;
    public List<ChangelogItem>? Changelog { get; set; }
    public string StoreUrl { get; set; }
}
