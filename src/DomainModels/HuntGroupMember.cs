/*
 * Joins a user to a TeamHuntGroup by id, with a role, a colour and a nullable IsOwner flag that
 * defaults to false. Both navigations are left out of JSON.
 */
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class HuntGroupMember : Entity
    {
        public string TeamHuntGroupId { get; set; }
        public string UserId { get; set; }
        public string Role { get; set; }
        public bool? IsOwner { get; set; } = false;
        public string Colour { get; set; }

        [JsonIgnore]
        public virtual TeamHuntGroup TeamHuntGroup { get; set; }


        [JsonIgnore]
        public virtual User User { get; set; }
    }
}
