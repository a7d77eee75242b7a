/*
 * Records one suggested action tied to a call record and a user. It holds a rationale, a
 * supporting transcript quote, the target object type and id, and a string-to-string map of field
 * values. IsCompleted defaults to false. NextStepGeneratedTime is non-nullable, so an unset value
 * is DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class NextStep : Entity
    {
        public string CallRecordId { get; set; }
        public string UserId { get; set; }
        public string Rationale { get; set; } = string.Empty;
        public string TranscriptQuote { get; set; } = string.Empty;
        public string Action { get; set; }
        public string SObjectType { get; set; }

        public string SObjectId { get; set; }
        public bool? IsCompleted { get; set; } = false;

        public Dictionary<string, string> Fields { get; set; }

        public DateTime NextStepGeneratedTime { get; set; }

        [JsonIgnore]
        public virtual CallRecord CallRecord { get; set; }

        [JsonIgnore]
        public virtual User User { get; set; }
    }
}
