/*
 * Records one action carried out for a call, optionally tied to the bookmark event that produced
 * it. It holds the action type, execution status, generated content, the target object type and
 * its field values, and completion or error details.
 */
using System.ComponentModel.DataAnnotations;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class BookmarkEventAction : EntityV2
    {
        /// <summary>
        /// Nullable, so an action can be stored against a call through CallId without any bookmark
        /// event.
        /// </summary>
        public Guid? BookmarkEventId { get; set; }
        public Guid CallId { get; set; }
        public ActionType ActionType { get; set; }
        public ActionExecutionStatus Status { get; set; }
        public string ActionDescription { get; set; }
        public string? Content { get; set; }
        public string? SObjectType { get; set; }
        /// <summary>
        /// Pairs of field names and values, both strings, for the record of the SObjectType; null
        /// when no fields are supplied.
        /// </summary>
        public Dictionary<string, string>? Fields { get; set; }
        public string? Rationale { get; set; }
        public string? TranscriptQuote { get; set; }
        public bool IsCompleted { get; set; } = false;
        public string? ExternalRecordId { get; set; }
        public DateTime? CompletedAt { get; set; }
        public string? ErrorMessage { get; set; }
        public virtual BookmarkEvent BookmarkEvent { get; set; }
        public virtual CallLog CallLog { get; set; }
    }
}
