/*
 * Holds one call event for a contact, which may or may not be scheduled, with its outcomes,
 * interactions and links to a campaign, user and contact. Equality and hashing use only ContactId,
 * ScheduleType, CallTime, CallTimeEnd and IsTimeSet, so two events with different ids but the same
 * contact and slot compare equal in sets and dictionaries.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Actions;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallEvent : Entity, IEquatable<CallEvent>
{
    public ScheduleType ScheduleType { get; set; } = ScheduleType.UnScheduled;
    public List<ActionType> Outcomes { get; set; } = new();
    public List<Interaction> Interactions { get; set; } = new();
    public string? UserId { get; set; }
    public string? CampaignId { get; set; }
    public string? ContactId { get; set; }
    public string? Title { get; set; }
    public string? Summary { get; set; }
    public string? RecurrenceRule { get; set; }
    /// <summary>
    /// True for every schedule type except UnScheduled; since it is derived from ScheduleType it
    /// adds nothing extra to Equals or GetHashCode.
    /// </summary>
    public bool IsTimeSet => ScheduleType != ScheduleType.UnScheduled;
    public CallEventOccurenceType OccurenceType { get; set; }
    public DataSource DataSource { get; set; }
    public DateTime? FirstEventAt { get; set; }
    public DateTime? LastEventAt { get; set; }
    public DateTime? CallTime { get; set; }
    public DateTime? CallTimeEnd { get; set; }
    public string? RemoteId { get; set; }
    public string? Note { get; set; }
    public virtual Campaign? Campaign { get; set; }
    public virtual User? User { get; set; }
    public virtual Contact? Contact { get; set; }
    public override int GetHashCode()
    {
        // Hashes the same five values that Equals compares, so equal events always get the same
        // hash.
        return HashCode.Combine(ContactId, ScheduleType, CallTime, CallTimeEnd, IsTimeSet);
    }
    public bool Equals(CallEvent? other)
    {
        return other is not null
            && ContactId == other.ContactId
            && ScheduleType == other.ScheduleType
            && CallTime == other.CallTime
            && CallTimeEnd == other.CallTimeEnd
            && IsTimeSet == other.IsTimeSet;
    }
    /// <summary>
    /// A null argument or an object of another type gives false through the typed overload.
    /// </summary>
    public override bool Equals(object? obj) => Equals(obj as CallEvent);
}
