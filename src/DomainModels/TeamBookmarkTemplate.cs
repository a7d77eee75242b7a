/*
 * Joins a team to a bookmark template with an integer OrderIndex. The Team back-reference is left
 * out of JSON, while BookmarkTemplate is not.
 */
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class TeamBookmarkTemplate : Entity
    {
        public string TeamId { get; set; }
        public string BookmarkTemplateId { get; set; }
        public int OrderIndex { get; set; }
        [JsonIgnore]
        public virtual Team Team { get; set; }

        /// <summary>
        /// This is not marked JsonIgnore, so each entry in Team's serialized BookmarkTemplates
        /// carries its template, while the team itself is skipped.
        /// </summary>
        public virtual BookmarkTemplate BookmarkTemplate { get; set; }
    }
}
