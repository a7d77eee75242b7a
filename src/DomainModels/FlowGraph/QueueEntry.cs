using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// One row per caller wait episode in a <see cref="CallFlowQueue"/>.
/// </summary>
public class QueueEntry : EntityIdentity
{
    public Guid CallLogId { get; set; }

    /// <summary>The execution that enqueued this caller.</summary>
    public long ExecutionId { get; set; }

    /// <summary>
    /// This is a string, while CallFlowQueue uses a numeric Id, so the value has to be converted
    /// when matching.
    /// </summary>
    public string QueueId { get; set; } = string.Empty;

    public string? CallSid { get; set; }

    /// <summary>WAITING, OFFERED, ANSWERED, TIMED_OUT, ABANDONED, FAILED or COMPLETED — see CallFlowQueueEntryStatus.</summary>
    public string Status { get; set; } = "WAITING";

    public DateTime EnqueuedAt { get; set; } = DateTime.UtcNow;

    public DateTime? AnsweredAt { get; set; }

    public DateTime? EndedAt { get; set; }

    /// <summary>Matches a <c>CallFlowQueueExitReason.*</c> value when the entry leaves WAITING.</summary>
    public string? ExitReason { get; set; }

    public string? AssignedUserId { get; set; }

    /// <summary>
    /// Starts at 0 and counts offers made for this wait.
    /// </summary>
    public int AttemptCount { get; set; }
}
