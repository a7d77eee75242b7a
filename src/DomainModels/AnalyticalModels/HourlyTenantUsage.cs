/*
 * Holds tenant call counts and total duration in seconds for one Hour of a Date, using the same
 * call fields as DailyTenantUsage.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class HourlyTenantUsage : EntityV2
{
	public DateTime Date { get; set; }

	public int Hour { get; set; }

	public int TotalCalls { get; set; }

	public int InboundCalls { get; set; }

	public int OutboundCalls { get; set; }

	public int SuccessfulCalls { get; set; }

	public int FailedCalls { get; set; }

	public int VoicemailCalls { get; set; }

	public long TotalCallDurationSeconds { get; set; }
}
