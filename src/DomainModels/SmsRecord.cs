/*
 * Stores one SMS tied to a user, a team and a contact, with message text, number, template title
 * and remote id, all defaulting to empty strings. DeliveryStatus starts as
 * SmsDeliveryStatus.Unknown and CrmInfo as a new SmsCrmInfo, so neither is null on a fresh record.
 * The three navigations are left out of JSON.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.SMS;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class SmsRecord : Entity
    {
        public string UserId { get; set; } = string.Empty;
        public string TeamId { get; set; } = string.Empty;
        public string ContactId { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string Number { get; set; } = string.Empty;
        public string TemplateTitle { get; set; } = string.Empty;
        public string RemoteId { get; set; } = string.Empty;
        public SmsDeliveryStatus? DeliveryStatus { get; set; } = SmsDeliveryStatus.Unknown;
        public SmsCrmInfo CrmInfo { get; set; } = new SmsCrmInfo();

        [JsonIgnore]
        public virtual User User { get; set; }

        [JsonIgnore]
        public virtual Team Team { get; set; }

        [JsonIgnore]
        public virtual Contact Contact { get; set; }
    }
}
