using System.ComponentModel.DataAnnotations;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    /// <summary>
    /// Uses a long identity key, unlike the Guid-keyed rules it groups.
    /// </summary>
    public class BookmarkRuleGroup : EntityIdentity
    {
        [Required]
        [MaxLength(200)]
        public string Name { get; set; } = string.Empty;

        [MaxLength(1000)]
        public string? Description { get; set; }

        /// <summary>
        /// An inactive group keeps its items and assignments.
        /// </summary>
        public bool IsActive { get; set; } = true;

        public virtual ICollection<BookmarkRuleGroupItem> Items { get; set; }
        public virtual ICollection<BookmarkRuleGroupAssignment> Assignments { get; set; }
    }

    /// <summary>
    /// A simple class to handle the many-to-many realtionship between BookmarkRuleGroup and BookmarkRule
    /// </summary>
    public class BookmarkRuleGroupItem : EntityIdentity
    {
        /// <summary>
        /// Long key to the group; BookmarkRuleId is a Guid because the two entity bases use
        /// different key types.
        /// </summary>
        public long BookmarkRuleGroupId { get; set; }
        public Guid BookmarkRuleId { get; set; }
        /// <summary>
        /// Ordering of a rule within its group; nothing here makes the values unique.
        /// </summary>
        public int Priority { get; set; }

        public virtual BookmarkRuleGroup BookmarkRuleGroup { get; set; }
        public virtual BookmarkRule BookmarkRule { get; set; }
    }

    /// <summary>
    /// A class to easily map the many-to-many relationship for Users and Teams to BookmarkRuleGroup
    /// </summary>
    public class BookmarkRuleGroupAssignment : EntityIdentity
    {
        public long BookmarkRuleGroupId { get; set; }
        /// <summary>
        /// AssignType says whether AssignId is a user or a team id; the two must agree.
        /// </summary>
        public BookmarkRuleGroupAssignType AssignType { get; set; }
        public Guid AssignId { get; set; }
        /// <summary>
        /// Priority between groups assigned to the same user or team.
        /// </summary>
        public int Priority { get; set; }

        public virtual BookmarkRuleGroup BookmarkRuleGroup { get; set; }
    }
}
