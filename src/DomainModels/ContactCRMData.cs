/*
 * [NotMapped] on the class keeps EF Core from adding it to the model, even though Contact exposes
 * a collection of it. The constructor fills the three id lists with empty lists, so ids can be
 * added at once. The Contact back-reference is left out of JSON.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    [NotMapped]
    public class ContactCRMData : Entity
    {
        public ContactCRMData()
        {
            CampaignIds = new List<string>();
            OpportunityIds = new List<string>();
            CaseIds = new List<string>();
        }

        public string ContactId { get; set; }

        public List<string> CampaignIds { get; set; }

        public List<string> OpportunityIds { get; set; }

        public List<string> CaseIds { get; set; }

        [JsonIgnore]
        public virtual Contact Contact { get; set; }
    }
}
