using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A document attached to a team; the file description is stored as jsonb.
/// </summary>
public class TeamDocument : Entity
{
    public string TeamId { get; set; }
    public File File { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }
}
