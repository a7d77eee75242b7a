/*
 * Carries the input for creating a coaching tip aimed at one agent; the agent, tip type, source
 * and title must be set at construction, while the rest may stay null.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

public record CreateCoachingTipRequest
{
    public required string AgentId { get; init; }
    public required TipType TipType { get; init; }
    public required TipSource Source { get; init; }
    public required string Title { get; init; }
    public string? Description { get; init; }
    /// <summary>
    /// Info applies whenever no severity is given.
    /// </summary>
    public MessageSeverity Severity { get; init; } = MessageSeverity.Info;
    public string? SelectedText { get; init; }
    public string? TranscriptSegmentId { get; init; }
    public int? RelatedStartTimeMs { get; init; }
    public int? RelatedEndTimeMs { get; init; }
    public string? CreatedByManagerId { get; init; }
}
