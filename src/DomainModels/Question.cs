/*
 * Stores a question raised against a call record for a user, with its answer text and two flags,
 * IsAnswered and IsCancelled, that both default to false. AnswerTime is a non-nullable DateTime,
 * so it holds DateTime.MinValue until set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class Question : Entity
    {
        public string CallRecordId { get; set; }
        public string UserId { get; set; }
        public string QuestionContent { get; set; }
        public string Answer { get; set; } = string.Empty;
        public bool? IsAnswered { get; set; } = false;
        public bool? IsCancelled { get; set; } = false;
        public DateTime AnswerTime { get; set; }

        [JsonIgnore]
        public virtual CallRecord CallRecord { get; set; }

        [JsonIgnore]
        public virtual User User { get; set; }
    }
}
