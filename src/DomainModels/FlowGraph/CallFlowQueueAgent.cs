using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>An agent (tenant user) assigned to a <see cref="CallFlowQueue"/>.</summary>
public class CallFlowQueueAgent : EntityIdentity
{
    public long QueueId { get; set; }

    public string UserId { get; set; } = string.Empty;

    /// <summary>
    /// The priority ordering, whether higher or lower first, is decided by the queue logic, not by
    /// this model.
    /// </summary>
    public int Priority { get; set; }

    public bool IsActive { get; set; } = true;
}
