using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// An immutable, numbered snapshot of a graph configuration for a
/// <see cref="CallFlowDefinition"/>. A new draft version is created on edit; publishing
/// flips one row to <c>PUBLISHED</c> and atomically supersedes the previous one, and
/// every call captures the published version it routes under (<see cref="CallFlowExecution"/>).
/// </summary>
public class CallFlowVersion : EntityIdentity
{
    public long FlowId { get; set; }

    /// <summary>
    /// Numbered per flow. DraftVersion and PublishedVersion on the definition refer to this number.
    /// </summary>
    public int VersionNumber { get; set; }

    /// <summary>DRAFT, PUBLISHED or SUPERSEDED — see CallFlowVersionStatus.</summary>
    public string Status { get; set; } = "DRAFT";

    public string? EntryNodeKey { get; set; }

    public DateTime? PublishedAt { get; set; }

    public string? PublishedBy { get; set; }
}
