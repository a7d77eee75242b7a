/*
 * Per-day counters for one bookmark rule and one action type: how many actions were triggered, and
 * how many of them were completed, pending, overdue or cancelled, plus a completion rate.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyBookmarkActionUsage : EntityV2
{
    public Guid BookmarkRuleId { get; set; }
    public ActionType ActionType { get; set; }
    public DateTime Date { get; set; }
    public int TotalTriggered { get; set; }
    public int Completed { get; set; }
    public int Pending { get; set; }
    public int Overdue { get; set; }
    public int Cancelled { get; set; }
    public double CompletionRate { get; set; }

    /// <summary>
    /// Navigation property to the rule that BookmarkRuleId refers to.
    /// </summary>
    public virtual BookmarkRule BookmarkRule { get; set; }
}
