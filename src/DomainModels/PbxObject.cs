/*
 * Plain class, not derived from the entity bases, that mirrors one phone-system object. It holds
 * the object's tenant, type, parent link, an optional UamRef type and id, a raw payload and its
 * sync result.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A phone-system object kept in sync, keyed by the phone system's own id.
/// </summary>
public class PbxObject
{
    public string PbxId { get; set; }
    public string PbxTenantId { get; set; } = string.Empty;
    public string TenantCode { get; set; } = string.Empty;
    public PbxObjectType Type { get; set; }
    public string Name { get; set; }
    public string ShortCode { get; set; }
    public string Key { get; set; }
    /// <summary>
    /// ParentId together with Parent and Children forms a self-referencing tree of objects.
    /// </summary>
    public string ParentId { get; set; }
    public PbxUamRefType? UamRefType { get; set; }
    public string UamRefId { get; set; }
    public string Payload { get; set; }
    public DateTime SyncedAt { get; set; }
    public string SyncError { get; set; }

    public virtual PbxObject Parent { get; set; }
    public virtual ICollection<PbxObject> Children { get; set; }
}
