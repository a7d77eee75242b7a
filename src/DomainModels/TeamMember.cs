using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Links a user to a team, with the member's role, owner flag and order within the team.
/// </summary>
public class TeamMember : Entity
{
    public string TeamId { get; set; }
    public string UserId { get; set; }
    public string Role { get; set; }
    public bool? IsOwner { get; set; }
    public int OrderIndex { get; set; }
    public string SipMemberId { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }
}
