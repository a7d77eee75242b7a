/*
 * Holds one team's figures for one Date: call counts by direction, result and domestic or
 * international reach; call, talk and hold time in seconds; average disposition and sentiment
 * scores; active users; bookmark and action counts; token totals and CRM syncs.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyTeamUsage : EntityV2
{
	public string TeamId { get; set; } = string.Empty;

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

	public int DomesticCalls { get; set; }

	public int InternationalCalls { get; set; }

	public double AverageDispositionScore { get; set; }

	public double AverageSentimentScore { get; set; }

	public int ActiveUsers { get; set; }

	/// <summary>
	/// Nullable, unlike TeamId, which starts as an empty string, so a team row can exist with no
	/// top performer recorded.
	/// </summary>
	public string? TopPerformerUserId { get; set; }

	public int TotalBookmarkEvents { get; set; }

	public int TotalActionsAssigned { get; set; }

	public int ActionsCompleted { get; set; }

	public long TotalInputTokens { get; set; }

	public long TotalOutputTokens { get; set; }

	public int CrmSyncCount { get; set; }
}
