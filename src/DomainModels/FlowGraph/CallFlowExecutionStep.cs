using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>One audit row per node visited during a <see cref="CallFlowExecution"/>.</summary>
public class CallFlowExecutionStep : EntityIdentity
{
    public long ExecutionId { get; set; }

    public string NodeKey { get; set; } = string.Empty;

    /// <summary>The node's <c>CallFlowNodeType</c> at the time it ran (kept off the FK for audit stability).</summary>
    public string NodeType { get; set; } = string.Empty;

    public DateTime StartedAt { get; set; } = DateTime.UtcNow;

    public DateTime? CompletedAt { get; set; }

    public string? Result { get; set; }

    public string? ErrorCode { get; set; }

    /// <summary>Node-specific detail (e.g. which outbound edge was taken); opaque JSON text, non-secret only.</summary>
    public string? MetadataJson { get; set; }
}
