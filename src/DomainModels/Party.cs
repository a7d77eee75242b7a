/*
 * Party entity: a person or organisation with names, contact details and preferences, parent and
 * child parties, and related phones, external CRM links and call logs.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Party;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A person or organisation taking part in calls; parties form a tree through ParentPartyId.
/// </summary>
public class Party : EntityV2
{
    public PartyType Type { get; set; }
    /// <summary>
    /// DisplayName starts as an empty string, so a new party is never null-named; the other strings
    /// default to null.
    /// </summary>
    public string DisplayName { get; set; } = string.Empty;
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string JobTitle { get; set; }
    public string Email { get; set; }
    public string Title { get; set; }
    public string WebSite { get; set; }
    public string PhotoUrl { get; set; }
    public CallSentiment LastCallSentiment { get; set; }
    public PartyPreferences Preferences { get; set; }
    public List<PartyBriefing> Briefings { get; set; }
    /// <summary>
    /// Null marks a root party; ParentParty and ChildParties are the two ends of this
    /// self-reference.
    /// </summary>
    public Guid? ParentPartyId { get; set; }

    public virtual Party ParentParty { get; set; }
    public virtual ICollection<Party> ChildParties { get; set; }
    public virtual ICollection<PartyPhone> Phones { get; set; }
    public virtual ICollection<ExternalLink> ExternalLinks { get; set; }
    public virtual ICollection<CallLog> CallLogs { get; set; }
}
