/*
 * Holds one tenant's daily figures for a Date: call counts by direction, result and domestic or
 * international reach; call, recording and transcription durations in seconds; average scores;
 * active users; storage in bytes; action and token totals; CRM syncs; missed, short and
 * unique-customer counts; and ring timing.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyTenantUsage : EntityV2
{
	public DateTime Date { get; set; }

	public int TotalCalls { get; set; }

	public int InboundCalls { get; set; }

	public int OutboundCalls { get; set; }

	public int SuccessfulCalls { get; set; }

	public int FailedCalls { get; set; }

	public int VoicemailCalls { get; set; }

	public long TotalCallDurationSeconds { get; set; }

	public long TotalRecordingDurationSeconds { get; set; }

	public long TotalTranscriptionDurationSeconds { get; set; }

	public int DomesticCalls { get; set; }

	public int InternationalCalls { get; set; }

	public long DomesticCallDurationSeconds { get; set; }

	public long InternationalCallDurationSeconds { get; set; }

	/// <summary>
	/// A single nullable string for all countries of the day, unlike the numeric fields around it.
	/// </summary>
	public string? InternationalCallCountries { get; set; }

	public double AverageDispositionScore { get; set; }

	public double AverageSentimentScore { get; set; }

	public int ActiveUsers { get; set; }

	public int TotalBookmarkEvents { get; set; }

	public long StorageUsedBytes { get; set; }

	public int TotalActionsTriggered { get; set; }

	public int ActionsCompleted { get; set; }

	public long TotalInputTokens { get; set; }

	public long TotalOutputTokens { get; set; }

	public int CrmSyncCount { get; set; }

	public int MissedInboundCalls { get; set; }

	public int ShortCalls { get; set; }

	public int UniqueCustomers { get; set; }

	/// <summary>
	/// An average ring time is TotalRingDurationSeconds divided by this count, for example 120 over
	/// 8 gives 15 seconds, and it cannot be taken when the count is zero.
	/// </summary>
	public int RingMeasuredCalls { get; set; }

	public long TotalRingDurationSeconds { get; set; }
}
