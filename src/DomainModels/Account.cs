/*
 * Describes a customer account: its contact details, an optional address and free-form custom
 * fields. It also holds counts and amounts for open and closed cases and opportunities, plus
 * navigations to its contacts, cases and opportunities.
 */
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Contacts;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class Account : Entity
{
    public string Name { get; set; } = string.Empty;
    public string? RemoteId { get; set; }
    public string? Phone { get; set; }
    public string? WebSite { get; set; }
    public string? OwnerId { get; set; }
    /// <summary>
    /// Declared nullable but starts as false, so a new instance reads false until it is set to true
    /// or null.
    /// </summary>
    public bool? IsPersonAccount { get; set; } = false;
    public AddressInformation? AddressInformation { get; set; }
    public Dictionary<string, string>? CustomField { get; set; }
    public int? OpenCaseCount { get; set; }
    public int? CloseCaseCount { get; set; }
    public int? OpenOpportunityCount { get; set; }
    public int? CloseOpportunityCount { get; set; }
    public decimal? OpenOpportunityAmount { get; set; }
    public decimal? CloseOpportunityAmount { get; set; }

    /// <summary>
    /// These collections have no initializer, so they are null on a new instance until assigned or
    /// loaded.
    /// </summary>
    public virtual ICollection<Contact> Contacts { get; set; }
    public virtual ICollection<Case> Cases { get; set; }
    public virtual ICollection<Opportunity> Opportunities { get; set; }
}
