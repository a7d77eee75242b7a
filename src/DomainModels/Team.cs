/*
 * Describes a team's call routing and messaging setup: name and route, wait music and
 * auto-attendant audio, voicemail recipients, outgoing caller id choice and call diverting.
 * Navigation collections link it to call records, members, hunt groups, bookmark templates and
 * rules, scripts, documents, emails and SMS records. BookmarkTemplates is the only navigation not
 * marked [JsonIgnore], so it is serialized with the team.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Attributes;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class Team : Entity
    {
        public string Name { get; set; } = string.Empty;
        public string Route { get; set; } = string.Empty;

        [AttachSharedAccessToken]
        public string CallWaitMusicUrl { get; set; }
        public CallMedium DeviceType { get; set; }

        /// <summary>
        /// Starts as an empty list, so addresses can be added without a null check.
        /// </summary>
        public List<string> VoicemailEmailList { get; set; } = new List<string>();
        public bool EnableVoicemail { get; set; }

        public string AutoAttendantMessage { get; set; }

        [AttachSharedAccessToken]
        public string AutoAttendantAudioUrl { get; set; }
        public string Colour { get; set; } = string.Empty;

        public OutgoingCallerIdPreference OutgoingCallerIdType { get; set; }
        public string OutgoingPhoneNumberId { get; set; } = string.Empty;
        public bool EnableCallDiverting { get; set; }
        public bool EnableNoAnswerDivert { get; set; }

        /// <summary>
        /// Unlike most strings here, this has no default, so it is null until set.
        /// </summary>
        public string CallDivertingNumber { get; set; }

        public string PbxRingGroupId { get; set; }

        [JsonIgnore]
        public virtual ICollection<CallRecord> CallRecords { get; set; }

        [JsonIgnore]
        public virtual ICollection<TeamMember> Members { get; set; }

        [JsonIgnore]
        public virtual ICollection<TeamHuntGroup> HuntGroups { get; set; }

        public virtual ICollection<TeamBookmarkTemplate> BookmarkTemplates { get; set; }

        [JsonIgnore]
        public virtual ICollection<TeamBookmarkRule> BookmarkRules { get; set; }

        [JsonIgnore]
        public virtual ICollection<TeamScript> Scripts { get; set; }

        [JsonIgnore]
        public virtual ICollection<TeamDocument> Documents { get; set; }

        [JsonIgnore]        
        public virtual ICollection<EmailRecord> Emails { get; set; }

        [JsonIgnore]        
        public virtual ICollection<SmsRecord> SmsRecords { get; set; }

        /// <summary>
        /// NotMapped keeps EF Core from loading or saving this collection, so it stays null unless
        /// code assigns it.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        public virtual ICollection<TenantPhoneNumber> PhoneNumbers { get; set; }
    }
}
