/*
 * Holds a tenant-scoped bookmark record with display fields, kind, trigger, status flags and
 * timestamps.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class Bookmark : Entity
{
    /// <summary>
    /// Hides the base Id with a string defaulting to a new GUID, so each new instance gets its own
    /// key unless one is assigned.
    /// </summary>
    public new string Id { get; set; } = $"{Guid.NewGuid()}";
    public string TenantCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Colour { get; set; } = string.Empty;
    public string Icon { get; set; } = string.Empty;
    public BookmarkType BookmarkType { get; set; } = BookmarkType.Bookmark;
    public bool IsSystemDefined { get; set; }
    public bool IsArchived { get; set; }
    public bool IsDeleted { get; set; }
    public BookmarkTrigger TriggeredBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? LastModifiedDate { get; set; }
}
