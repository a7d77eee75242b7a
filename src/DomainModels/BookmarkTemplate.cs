/*
 * Describes a reusable bookmark template: its type, who is notified, which action types run and
 * how they are referenced, trigger phrases, display colour and icon, visibility and capture limit.
 * Trigger matching options sit in AdditionalSetting, a plain class that derives from no base
 * entity and is held directly on the template.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class BookmarkTemplate : Entity
    {
        public string? Name { get; set; }
        public BookmarkType BookmarkType { get; set; } = BookmarkType.Bookmark;
        /// <summary>
        /// Collections are initialised with collection expressions, so a newly created template has
        /// empty rather than null lists.
        /// </summary>
        public List<BookmarkNotifier> Notify { get; set; } = [];
        public List<ActionType> Actions { get; set; } = [];
        /// <summary>
        /// The `[]` initialiser gives an empty string-to-string dictionary here.
        /// </summary>
        public Dictionary<string, string> ActionReferences { get; set; } = [];
        public List<string> Triggers { get; set; } = [];
        public List<string> BookmarkTriggers { get; set; } = [];
        public List<string> AllTriggers { get; set; } = [];
        public string? Colour { get; set; }
        public string? Icon { get; set; }
        public BookmarkTrigger? TriggeredBy { get; set; }
        public BookmarkVisibility? Visibility { get; set; } = BookmarkVisibility.Anyone;
        /// <summary>
        /// Defaults to 1, the same default as BookmarkRule.CaptureLimit; null is allowed.
        /// </summary>
        public int? CaptureLimit { get; set; } = 1;
        public string? Description { get; set; }
        public string? Content { get; set; } //Previous recorded body
        public bool IsArchived { get; set; } = false;
        public bool IsSystemDefined { get; set; } = false;
        public bool IsFavorite { get; set; } = false;
        public string? RemoteId { get; set; }
        /// <summary>
        /// Not initialised, so it is null on a new template until a settings object is assigned.
        /// </summary>
        public AdditionalSetting AdditionalSetting { get; set; }
        public virtual ICollection<TeamBookmarkTemplate> TeamBookmarkTemplates { get; set; } 
    }

    public class AdditionalSetting
    {
        public string? LookingFor { get; set; }
        public bool IsSelfImproving { get; set; } = false;
        public List<string>? Sources { get; set; }
        public bool IsSoundsLike { get; set; } = false;
        public List<string>? TriggerKeywords { get; set; }
        public List<string>? TriggerMatches { get; set; }
        public List<string>? TriggerDeepFind { get; set; }
    }
}
