/*
 * Represents a contact tied to an Account by AccountId, with name, phone and email details, GDPR
 * settings, call history markers and a free-form CustomField map. The navigation collections for
 * CRM data, schedules, cases, opportunities, notes, SMS records and call events are virtual and
 * carry [JsonIgnore]. Serialized output therefore holds only the scalar and owned values. ToString
 * gives a display name and falls back to the Id when both name parts are empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Attributes;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Models.Contacts;
using CYVITIX.Service.Datastore.Postgres.Models.GDPR;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class Contact : Entity
    {
        public string RemoteId { get; set; }

        public string AccountId { get; set; }
        public virtual Account Account { get; set; }

        public string AccountName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public string Phone { get; set; }
        public AddressInformation AddressInformation { get; set; }
        public string OwnerId { get; set; }

        [AttachSharedAccessToken]
        public string PhotoUrl { get; set; }
        public ContactType ContactType { get; set; }

        public GdprSettings GdprSettings { get; set; }

        public string JobTitle { get; set; }
        public List<SocialInfo> SocialInfo { get; set; }
        /// <summary>
        /// Defaults to true, so a new contact has recording and transcription enabled unless it is
        /// set to false.
        /// </summary>
        public bool RecordAndTranscriptCallsEnable { get; set; } = true;

        public DateTime? LastCalledDate { get; set; }
        public int TotalTriggeredBookmark { get; set; }

        [JsonIgnore]
        public virtual ICollection<ContactCRMData> ContactCRMData { get; set; }

        [JsonIgnore]
        public virtual ICollection<ContactSchedule> ContactSchedules { get; set; }

        [JsonIgnore]
        public virtual ICollection<Case> Cases { get; set; }

        [JsonIgnore]
        public virtual ICollection<Opportunity> Opportunities { get; set; }

        [JsonIgnore]
        public virtual ICollection<Note> Notes { get; set; }
        [JsonIgnore]
        public virtual ICollection<SmsRecord> SmsRecords { get; set; }
        [JsonIgnore]
        public virtual ICollection<CallEvent> CallEvents { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, as does OpenAISuggestion below.
        /// </summary>
        public string LastCallSentiment { get; set; } = string.Empty;

        public string OpenAISuggestion { get; set; } = string.Empty;

        public string BulkUploadId { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public Dictionary<string, string> CustomField { get; set; }

        #region ToString

        public override string ToString()
        {

            // Only the case where both parts are null or empty falls back to the Id. With
            // FirstName "Ann" and LastName null, the method returns "Ann " with a trailing space.
            if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
            {
                // Both name parts are missing, so the Id inherited from Entity identifies the
                // contact, giving "Contact: " followed by that Id.
                return "Contact: " + Id;
            }
            return FirstName + " " + LastName;
        }

        #endregion
    }
}
