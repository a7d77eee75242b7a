/*
 * Holds one day's call count, total duration in seconds, inbound and outbound counts and average
 * sentiment for a single CallOutcome, which defaults to "Unknown".
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyCallOutcomeUsage : EntityV2
{
	public DateTime Date { get; set; }

	public string CallOutcome { get; set; } = "Unknown";

	public int CallCount { get; set; }

	public long TotalCallDurationSeconds { get; set; }

	public int InboundCalls { get; set; }

	public int OutboundCalls { get; set; }

	public double AverageSentimentScore { get; set; }
}
