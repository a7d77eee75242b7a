/*
 * Links a contact and a user by id to a dictionary of named Timeslot values. The constructor
 * creates an empty dictionary, so slots can be added without a null check. Both navigations are
 * left out of JSON, so serializing a schedule does not pull in the contact or the user.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Time;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class ContactSchedule : Entity
    {
        public ContactSchedule()
        {
            ScheduledSlots = new Dictionary<string, Timeslot>();
        }
        public string ContactId { get; set; }
        public string UserId { get; set; }
        public Dictionary<string, Timeslot> ScheduledSlots { get; set; }

        [JsonIgnore]
        public virtual Contact Contact { get; set; }

        [JsonIgnore]
        public virtual User User { get; set; }
    }
}
