/*
 * Records one participant of a call, who may be a user, a party or a bare phone number. Each
 * participant has separate call and chat roles and the times they joined and left.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallParticipant : EntityV2
{
    public Guid CallId { get; set; }
    public bool IsCallParticipant { get; set; } = true;
    public ParticipantRole CallRole { get; set; } = ParticipantRole.Participant;
    public ChatMemberRole ChatRole { get; set; } = ChatMemberRole.Viewer;
    public ParticipantType ParticipantType { get; set; }
    public string? UserId { get; set; }
    public Guid? PartyId { get; set; }
    public string? PhoneNumber { get; set; }
    public string? DisplayName { get; set; }
    public bool IsChatParticipant { get; set; }
    public DateTime JoinedAtUtc { get; set; }
    public DateTime? LeftAtUtc { get; set; }
    public string? AddedByUserId { get; set; }

    public bool IsActive => !LeftAtUtc.HasValue;
    /// <summary>
    /// A participant counts as active and has no duration until LeftAtUtc is set. The duration is
    /// then cut to whole seconds, so leaving 90.7 seconds after joining gives 90.
    /// </summary>
    public int? DurationSeconds => LeftAtUtc.HasValue
        ? (int)(LeftAtUtc.Value - JoinedAtUtc).TotalSeconds
        : null;

    // Navigation
    public virtual CallLog CallLog { get; set; } = null!;
    public virtual User? User { get; set; }
    public virtual Party? Party { get; set; }
    public virtual User? AddedByUser { get; set; }

    public override string ToString()
    {
        // The label falls back from DisplayName to UserId, then PartyId, then PhoneNumber, and
        // ends with the call role in parentheses.
        return $"CallParticipant: {DisplayName ?? UserId ?? PartyId?.ToString() ?? PhoneNumber} ({CallRole})";
    }
}
