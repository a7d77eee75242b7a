/*
 * Immutable record carrying one call log entry as a response. Members marked required must be set
 * in the object initializer, and the rest default to null, false, zero or the enum's zero value
 * when omitted.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Responses;

public record CallLogResponse
{
    public required Guid Id { get; init; }
    public required string TenantCode { get; init; }
    public string? RemoteId { get; init; }
    public required string Status { get; init; }
    /// <summary>
    /// Direction is typed by the CallType enum, while Status stays a free-form string with no fixed
    /// set of values in this record.
    /// </summary>
    public required CallType Direction { get; init; }
    public required string CustomerPhone { get; init; }
    public required string AgentPhone { get; init; }
    public string? UserId { get; init; }
    public string? TeamId { get; init; }
    public Guid? PartyId { get; init; }
    public string? PartyDisplayName { get; init; }
    /// <summary>
    /// Unlike the nullable optional fields, Medium is non-nullable, so if it is never set it reads
    /// as the CallMedium value for zero rather than null.
    /// </summary>
    public CallMedium Medium { get; init; }
    public DateTime? StartedAtUtc { get; init; }
    public DateTime? AnsweredAtUtc { get; init; }
    public DateTime? EndedAtUtc { get; init; }
    public int? DurationSeconds { get; init; }
    public int? TalkTimeSeconds { get; init; }
    public int? HoldTimeSeconds { get; init; }
    public bool IsInternational { get; init; }
    public string? InternationalCountryCode { get; init; }
    public string? RecordingUrl { get; init; }
    public RecordingStatus? RecordingStatus { get; init; }
    public string? CallOutcome { get; init; }
    public Guid? CallDispositionId { get; init; }
    public string? CrmObjectId { get; init; }
    public string? CrmObjectType { get; init; }
    public string? CampaignId { get; init; }
    public int ViewCount { get; init; }
    public DateTime? CreatedDate { get; init; }
    public DateTime? ModifiedDate { get; init; }
}
