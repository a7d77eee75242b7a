/*
 * Stores one email tied to a user and a team, with subject, body, sender, recipients, an optional
 * attachment and nullable enums for provider, body type, status and direction. Most strings
 * default to empty. ToAddress starts as an empty dictionary, while ToCc and ToBcc start as null,
 * so code reading the copy lists must allow for null.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Base.Attributes;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class EmailRecord : Entity
    {
        public string UserId { get; set; } = string.Empty;
        public string TeamId { get; set; } = string.Empty;
        public string RemoteId { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;

        [AttachSharedAccessToken]
        public string AttachmentUrl { get; set; }
        public string AttachmentFileName { get; set; }
        public string FromAddress { get; set; } = string.Empty;

        /// <summary>
        /// Because of the empty default, a record with no recipients serializes as an empty object
        /// rather than null.
        /// </summary>
        public Dictionary<string, string> ToAddress { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> ToCc { get; set; }
        public Dictionary<string, string> ToBcc { get; set; }
        public string Body { get; set; } = string.Empty;
        public EmailProvider? Provider { get; set; }
        public EmailBodyType? BodyType { get; set; }
        public EmailStatus? Status { get; set; }
        public EmailDirection? EmailDirection { get; set; }

        [JsonIgnore]
        public virtual User User { get; set; }

        [JsonIgnore]
        public virtual Team Team { get; set; }
    }
}
