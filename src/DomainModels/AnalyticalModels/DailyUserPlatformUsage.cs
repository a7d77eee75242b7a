/*
 * Holds how many times one user performed one ActionKey on a Date, with total duration in
 * milliseconds and an error count.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Constants;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyUserPlatformUsage : EntityV2
{
	public DateTime Date { get; set; }

	public string UserId { get; set; } = string.Empty;

	public string ActionKey { get; set; } = string.Empty;

	public int ActionCount { get; set; }

	public long TotalDurationMs { get; set; }

	public int ErrorCount { get; set; }
}
