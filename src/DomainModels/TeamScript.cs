using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A call script belonging to a team.
/// </summary>
public class TeamScript : Entity
{
    public string TeamId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ScriptBody { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }
}
