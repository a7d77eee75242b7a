using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// Sync and assignment state for one PBX-linked resource. Every field is nullable or defaults to
/// false, so a never-synced record carries no ids and IsSynced is false.
/// </summary>
public class PbxSyncInfo
{
    // Generic PBX identifiers (used by all providers)
    public string? DidId { get; set; }
    /// <summary>
    /// Id of the caller id record, not the caller id number itself.
    /// </summary>
    public string? CallerIdId { get; set; }
    public string? PbxTenantId { get; set; }
    public string? PbxFlowId { get; set; }

    // Provider type
    public string? Provider { get; set; }

    // Sync status
    public bool IsSynced { get; set; }
    /// <summary>
    /// SyncedAt and SyncError are independent nullable fields; keeping them consistent with
    /// IsSynced is up to the writer.
    /// </summary>
    public DateTime? SyncedAt { get; set; }
    public string? SyncError { get; set; }

    // Assignment tracking
    public DateTime? LastAssignedAt { get; set; }
    /// <summary>
    /// Assignment and release times are tracked separately; either may be null.
    /// </summary>
    public DateTime? LastReleasedAt { get; set; }
}
