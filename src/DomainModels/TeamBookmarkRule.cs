using System;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Links a bookmark rule to a team.
/// </summary>
public class TeamBookmarkRule : EntityV2
{
    public string TeamId { get; set; }
    public Guid BookmarkRuleId { get; set; }

    [JsonIgnore]
    public virtual Team Team { get; set; }

    public virtual BookmarkRule BookmarkRule { get; set; }
}
