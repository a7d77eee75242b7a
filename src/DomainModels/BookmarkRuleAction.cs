using System.ComponentModel.DataAnnotations;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Stores one action used by a BookmarkRule.
    /// For example: You said .., shows a bookmark and sends email on captured values.
    /// </summary>
    public class BookmarkRuleAction : EntityV2
    {
        /// <summary>
        /// Required foreign key to the owning BookmarkRule.
        /// </summary>
        [Required]
        public Guid RuleId { get; set; }

        /// <summary>
        /// Example: reply, suggest, score, email, slack, notification.
        /// </summary>
        public ActionType ActionType { get; set; }

        /// <summary>
        /// Specific action configuration like email body and templates.
        /// </summary>
        public string? ActionParameters { get; set; }
        /// <summary>
        /// Tells consumers how to read Content; change both together.
        /// </summary>
        public ContentType ContentType { get; set; } = ContentType.None;
        public string? Content { get; set; }
        /// <summary>
        /// Execution order.
        /// </summary>
        public int ExecutionOrder { get; set; }

        /// <summary>
        /// Disabled actions stay in the list but do not run; ExecutionOrder still holds their
        /// place.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        // Navigation properties
        public virtual BookmarkRule BookmarkRule { get; set; }
    }
}
