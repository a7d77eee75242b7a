namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// Tenant-level AI Knowledge Base (retrieval) configuration. Stored once per
/// tenant (not per channel) so all inbound channels share the same KB config:
/// the champion toggles it on, points it at a Google Cloud Agent Builder data
/// store, and the agent ingests / retrieves from it at call time.
///
/// Mirrors <see cref="PbxDetails"/> — a nested Nullable value object persisted
/// as a single jsonb column on <c>CyvitixApp</c>, fetched per call and handed to the
/// resolved agent via RuntimeContext (the call path has no repo access).
///
/// Limits / tuning that depend on the DataStore's chunking strategy (query size
/// caps, chunk-size validity) are derived in the agent, NOT stored here — they
/// require the live DataStore response. MaxSearchRounds is the persisted
/// search-round cap.
/// </summary>
public class KnowledgeBaseSettings
{
    /// <summary>
    /// Master toggle. When false no KB retrieval happens and no consult tool is
    /// registered, regardless of the other fields.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Retrieval backend. String token (same pattern as GroupType /
    /// TenantLLMModel.Provider) so new backends drop in without a migration.
    /// Only "google-discovery-engine" is supported today.
    /// </summary>
    public string? Provider { get; set; }

    /// <summary>
    /// Max results returned per retrieval round (1–10, default 10). The
    /// Discovery Engine search endpoint hard-caps this at 10 — it is the same
    /// query-ACTION limit for both modes: unstructured over-budget queries
    /// error, structured over-budget queries are silently truncated (all
    /// verified empirically). So it is capped at 10 regardless of the
    /// DataStore's chunking mode. Server-enforced again in the agent.
    /// </summary>
    public int? TopK { get; set; }

    /// <summary>
    /// Cap on the model↔tool search loop per consult call. Null ⇒ agent default.
    /// </summary>
    public int? MaxSearchRounds { get; set; }

    /// <summary>
    /// DataStore / engine resource id. Optional for the ADC path — the agent
    /// auto-discovers it.
    /// </summary>
    public string? DataStoreId { get; set; }

    /// <summary>
    /// Force-search: when true, the model must run at least one search before
    /// finalizing (the agent injects a system-prompt directive and validates the
    /// first tool call so it cannot finalize from stale state). Without it the
    /// model can answer from its own instructions and never invoke the consult
    /// tool.
    /// </summary>
    public bool RequireSearch { get; set; } = true;

    /// <summary>
    /// Require per-claim source attribution in the answer.
    /// </summary>
    public bool CiteSources { get; set; } = true;

    // ServiceAccountJson and Region are deliberately NOT here. A service-account
    // key is a long-lived credential; persisting it to the portal jsonb column
    // would widen its reach. The ADC path (sharing the GOOGLE_APPLICATION_
    // CREDENTIALS already used for Google TTS/STT) is the supported route and
    // keeps credentials out of the portal DB.
}
