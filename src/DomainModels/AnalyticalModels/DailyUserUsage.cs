/*
 * Holds one user's figures for a Date: call counts by direction, result and domestic or
 * international reach; call, talk, hold and wrap-up time in seconds; average disposition,
 * sentiment, customer and agent sentiment scores; active time; bookmarks, call log views and
 * platform actions; action assignment and completion; tokens and CRM syncs.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyUserUsage : EntityV2
{
	public string UserId { get; set; } = string.Empty;

	public DateTime Date { get; set; }

	public int TotalCalls { get; set; }

	public int InboundCalls { get; set; }

	public int OutboundCalls { get; set; }

	public int SuccessfulCalls { get; set; }

	public int FailedCalls { get; set; }

	public int VoicemailCalls { get; set; }

	public long TotalCallDurationSeconds { get; set; }

	public long TotalTalkTimeSeconds { get; set; }

	public long TotalHoldTimeSeconds { get; set; }

	public long TotalWrapUpTimeSeconds { get; set; }

	public int DomesticCalls { get; set; }

	public int InternationalCalls { get; set; }

	public long DomesticCallDurationSeconds { get; set; }

	public long InternationalCallDurationSeconds { get; set; }

	/// <summary>
	/// Nullable, so a day with no international calls can leave it unset.
	/// </summary>
	public string? TopInternationalCountry { get; set; }

	public double AverageDispositionScore { get; set; }

	public double AverageSentimentScore { get; set; }

	public double CustomerSentimentAvg { get; set; }

	public double AgentSentimentAvg { get; set; }

	public long ActiveTimeSeconds { get; set; }

	public int BookmarkEventsTriggered { get; set; }

	public int CallLogViewCount { get; set; }

	public int TotalPlatformActions { get; set; }

	public int ActionsAssigned { get; set; }

	public int ActionsCompleted { get; set; }

	/// <summary>
	/// Held as a long, so an average completion time is stored in whole seconds and any fraction is
	/// lost.
	/// </summary>
	public long AvgActionCompletionTimeSeconds { get; set; }

	public long TotalInputTokens { get; set; }

	public long TotalOutputTokens { get; set; }

	public int CrmSyncCount { get; set; }
}
