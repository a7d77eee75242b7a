using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// Caller-facing queue behaviour (greeting, ordering strategy, max wait, hold music).
/// </summary>
public class CallFlowQueue : EntityIdentity
{
    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    public bool IsActive { get; set; } = true;

    /// <summary>RING_ALL, FIFO or ROUND_ROBIN — see CallFlowQueueStrategy.</summary>
    public string Strategy { get; set; } = "RING_ALL";

    /// <summary>Maximum callers allowed to wait at once; null means unlimited.</summary>
    public int? MaxWaitingCallers { get; set; }

    /// <summary>Maximum seconds a caller may wait before the flow's fallback fires; null means no timeout.</summary>
    public int? MaxWaitSeconds { get; set; }

    /// <summary>Optional link to the Team that provides the agent pool.</summary>
    public string? TeamId { get; set; }

    public Guid? AnnouncementMediaId { get; set; }

    public Guid? HoldMusicMediaId { get; set; }
}
