/*
 * Stores an opportunity linked by id to a campaign, a contact and an account, with an owner, a
 * close date, a nullable decimal amount and a CustomField map. The three navigations are left out
 * of JSON, so serialized output carries only the ids.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{    
    public class Opportunity : Entity
    {
        public string RemoteId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CampaignId { get; set; }
        public string OwnerId { get; set; }
        public Dictionary<string, string> CustomField { get; set; }
        public string ContactId { get; set; }
        public string AccountId { get; set; }
        public DateTime? CloseDate { get; set; }
        public decimal? Amount { get; set; }

        [JsonIgnore]
        public virtual Campaign Campaign { get; set; }

        [JsonIgnore]
        public virtual Contact Contact { get; set; }

        [JsonIgnore]
        public virtual Account Account { get; set; }
    }
}
