/*
 * Campaign entity holding scalar settings and id and name lists inside the row. It also has
 * collections, ignored for JSON, of the call records, call events, cases and opportunities that
 * reference it.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Campaign;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Outbound calling campaign: assignees, call lists, contacts, scripts and documents.
/// </summary>
public class Campaign : Entity
{
    public Enums.CampaignStatus Status { get; set; }
    public List<Assignee> Assignees { get; set; }
    /// <summary>
    /// These id lists are plain values, not foreign keys, so the database does not check that the
    /// listed call lists or contacts exist.
    /// </summary>
    public List<string> CallListIds { get; set; }
    public List<string> ContactIds { get; set; }
    public List<string> Documents { get; set; }
    public Enums.LeadAllocation LeadAllocation { get; set; }
    public Enums.DiallingPreference DiallingPreference { get; set; }
    public List<string> Scripts { get; set; }
    public List<string> CrmDocumentList { get; set; }

    /// <summary>
    /// Pairs with CallRecord.Campaign through CallRecord.CampaignId.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<CallRecord> CallRecords { get; set; }

    [JsonIgnore]
    public virtual ICollection<CallEvent> CallEvents { get; set; }

    [JsonIgnore]
    public virtual ICollection<Case> Cases { get; set; }

    [JsonIgnore]
    public virtual ICollection<Opportunity> Opportunities { get; set; }
}
