using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A hunt group within a team; its members are HuntGroupMember rows.
/// </summary>
public class TeamHuntGroup : Entity
{
    public string TeamId { get; set; }
    public string Name { get; set; }
    public string Route { get; set; }
    public string Colour { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }

    [JsonIgnore]
    public virtual ICollection<HuntGroupMember> HuntGroupMembers { get; set; }
}
