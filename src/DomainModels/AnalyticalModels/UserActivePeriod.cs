/*
 * Describes one user session: its start, an optional end, active, idle and total seconds, client
 * details, calls made, an IsActive flag and the last activity time.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class UserActivePeriod : EntityV2
{
	public string UserId { get; set; } = string.Empty;

	public DateTime SessionStart { get; set; }

	/// <summary>
	/// Nullable, like LastActivityAt, so a row can be saved before either time is known.
	/// </summary>
	public DateTime? SessionEnd { get; set; }

	public long ActiveDurationSeconds { get; set; }

	public long IdleDurationSeconds { get; set; }

	/// <summary>
	/// Stored here as its own value rather than worked out from the active and idle durations.
	/// </summary>
	public long TotalDurationSeconds { get; set; }

	public string? DeviceType { get; set; }

	public string? ClientType { get; set; }

	public string? IpAddress { get; set; }

	public string? UserAgent { get; set; }

	public int CallsMade { get; set; }

	public bool IsActive { get; set; }

	public DateTime? LastActivityAt { get; set; }
}
