/*
 * Per-day trigger totals for one bookmark rule: how often it fired, across how many distinct
 * calls, and the split between agent and customer channels.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyBookmarkUsage : EntityV2
{
    public Guid BookmarkRuleId { get; set; }
    public DateTime Date { get; set; }
    public int TriggerCount { get; set; }
    public int UniqueCallCount { get; set; }
    public int AgentChannelCount { get; set; }
    public int CustomerChannelCount { get; set; }

    public virtual BookmarkRule BookmarkRule { get; set; }
}
