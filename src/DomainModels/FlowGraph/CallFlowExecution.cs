using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// One row per inbound call's traversal of a published flow. Distinct from
/// <see cref="QueueEntry"/>, which only covers call-queue waits.
/// </summary>
public class CallFlowExecution : EntityIdentity
{
    public Guid CallLogId { get; set; }

    /// <summary>The provider's call id.</summary>
    public string? CallSid { get; set; }

    public long FlowId { get; set; }

    /// <summary>Pinned at call start so a mid-call edit/publish cannot change this call's routing.</summary>
    public long FlowVersionId { get; set; }

    /// <summary>RUNNING, ANSWERED, VOICEMAIL, TRANSFERRED, HUNG_UP or FAILED — see FlowExecutionStatus.</summary>
    public string Status { get; set; } = "RUNNING";

    public string? CurrentNodeKey { get; set; }

    public DateTime StartedAt { get; set; } = DateTime.UtcNow;

    public DateTime? CompletedAt { get; set; }

    public string? FailureReason { get; set; }

    public string? FromNumber { get; set; }

    public string? ToNumber { get; set; }

    /// <summary>Redaction-safe caller/variable snapshot captured during the run.</summary>
    public string? ScreenJson { get; set; }
}
