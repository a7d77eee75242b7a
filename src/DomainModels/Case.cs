using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Support case, optionally linked to a campaign, a contact and an account.
/// </summary>
public class Case : Entity
{
    public string CampaignId { get; set; }
    public string ContactId { get; set; }
    public string AccountId { get; set; }
    public Dictionary<string, string> CustomField { get; set; }

    [JsonIgnore]
    public virtual Campaign Campaign { get; set; }

    [JsonIgnore]
    public virtual Contact Contact { get; set; }

    [JsonIgnore]
    public virtual Account Account { get; set; }
}
