namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// Per-tenant PBX integration state. KnowledgeBaseSettings describes this as a nullable value
/// object persisted as a single jsonb column, so adding or renaming a property changes the stored
/// JSON shape rather than needing a column migration. Enabled and IsSynced default to false, so a
/// tenant with no PBX data reads as disabled and unsynced. Provider is a free string; fields
/// prefixed Rocket PBX or Voip Middleware apply only to that provider and stay null otherwise.
/// LiveApiKey and VoipMiddlewareApiKey hold live key values inside this object.
/// </summary>
public class PbxDetails
{
    /// <summary>
    /// Tenant id on the PBX side, distinct from this platform's own tenant id.
    /// </summary>
    public string? PbxTenantId { get; set; }

    /// <summary>
    /// Map of group names to their IDs
    /// Example: { "Training": "7fce8c53-a924-4167-8b22-810c68bf26c4", "Silence": "..." }
    /// </summary>
    public Dictionary<string, string>? TimeGroups { get; set; }

    /// <summary>
    /// Map of announcement names to their IDs
    /// Example: { "Silence": "1fb618b2-caa4-446d-ab06-fbdfed0f1990" }
    /// </summary>
    public Dictionary<string, string>? Announcements { get; set; }

    /// <summary>
    /// Map of flow names to their IDs
    /// Example: { "Training": "abc123-def456" }
    /// </summary>
    public Dictionary<string, string>? Flows { get; set; }

    /// <summary>
    /// Whether PBX integration is enabled for this tenant
    /// </summary>
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// Whether the PBX configuration has been synced successfully
    /// </summary>
    public bool IsSynced { get; set; } = false;

    /// <summary>
    /// Timestamp when the configuration was last synced
    /// </summary>
    public DateTime? SyncedAt { get; set; }

    /// <summary>
    /// Error message if sync failed
    /// </summary>
    public string? SyncError { get; set; }

    /// <summary>
    /// PBX provider type: "pbx-core" or "rocket"
    /// Determines which PBX provider to use for this tenant
    /// </summary>
    public string? Provider { get; set; }

    /// <summary>
    /// Rocket PBX specific: Default caller ID for outbound calls (E.164 format optional)
    /// Example: "+14165550100"
    /// </summary>
    public string? DefaultCallerId { get; set; }

    /// <summary>
    /// Rocket PBX specific: Live API Key ID for webhook authentication
    /// Example: "abc123def456"
    /// </summary>
    public string? LiveApiKeyId { get; set; }

    /// <summary>
    /// Rocket PBX specific: Live API Key value for webhook authentication
    /// This is the actual key used to verify x-api-key headers from Rocket PBX
    /// </summary>
    public string? LiveApiKey { get; set; }

    /// <summary>
    /// Voip Middleware specific: Account ID assigned to this CYVITIX tenant by the middleware provisioning endpoint
    /// Example: "acc_abc123"
    /// </summary>
    public string? VoipMiddlewareTenantId { get; set; }

    /// <summary>
    /// Voip Middleware specific: Management API Key ID for webhook authentication
    /// </summary>
    public string? VoipMiddlewareApiKeyId { get; set; }

    /// <summary>
    /// Voip Middleware specific: Management API Key value for webhook authentication
    /// This is the actual key used to verify Authorization: Bearer from Voip Middleware
    /// </summary>
    public string? VoipMiddlewareApiKey { get; set; }
}
