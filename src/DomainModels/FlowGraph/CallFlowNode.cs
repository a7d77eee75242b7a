using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// A single node in a <see cref="CallFlowVersion"/>'s stored flow graph. Outbound edges are
/// type-specific named keys rather than one universal branch: most
/// nodes use <see cref="NextNodeKey"/>; <c>BUSINESS_HOURS_CHECK</c> uses
/// <see cref="TrueNodeKey"/>/<see cref="FalseNodeKey"/>; <c>HOLIDAY_CHECK</c> additionally
/// uses <see cref="HolidayNodeKey"/>.
/// </summary>
public class CallFlowNode : EntityIdentity
{
    /// <summary>
    /// Node keys are scoped to a version, so the same key can appear in different versions of one
    /// flow.
    /// </summary>
    public long FlowVersionId { get; set; }

    /// <summary>The builder's own stable key for this node within the version (distinct from the row's <c>Id</c>).</summary>
    public string NodeKey { get; set; } = string.Empty;

    /// <summary>A <c>CallFlowNodeType</c> value, e.g. GREETING, MENU, QUEUE, TRANSFER.</summary>
    public string NodeType { get; set; } = string.Empty;

    /// <summary>Node-specific configuration (prompt media id, queue id, business hours key, ...); opaque JSON text.</summary>
    public string ConfigJson { get; set; } = "{}";

    /// <summary>
    /// Default outbound edge for most node types — the next node in the flow, or null when the
    /// version ends at this node (a terminal node).
    /// </summary>
    public string? NextNodeKey { get; set; }

    /// <summary>BUSINESS_HOURS_CHECK only: the edge taken when within business hours.</summary>
    public string? TrueNodeKey { get; set; }

    /// <summary>BUSINESS_HOURS_CHECK only: the edge taken when outside business hours.</summary>
    public string? FalseNodeKey { get; set; }

    /// <summary>HOLIDAY_CHECK only: the edge taken when the call falls on a holiday date.</summary>
    public string? HolidayNodeKey { get; set; }
}
