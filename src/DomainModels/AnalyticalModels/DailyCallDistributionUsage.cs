/*
 * Stores call counts and durations for one Date under one dimension: DimensionType names the axis,
 * either MediumDimension or CalledViaDimension, and DimensionKey the value on that axis. The
 * totals are split by inbound or outbound direction, domestic or international reach, and
 * successful, failed or voicemail result, with counts as int and durations as long seconds.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyCallDistributionUsage : EntityV2
{
	public const string MediumDimension = "Medium";

	public const string CalledViaDimension = "CalledVia";

	public const string UnknownKey = "Unknown";

	public DateTime Date { get; set; }

	/// <summary>
	/// Defaults equal MediumDimension and UnknownKey, so a row with neither field set is filed
	/// under Medium with key Unknown.
	/// </summary>
	public string DimensionType { get; set; } = "Medium";

	public string DimensionKey { get; set; } = "Unknown";

	public int TotalCalls { get; set; }

	public long TotalCallDurationSeconds { get; set; }

	public int InboundDomesticCalls { get; set; }

	public int InboundInternationalCalls { get; set; }

	public long InboundDomesticDurationSeconds { get; set; }

	public long InboundInternationalDurationSeconds { get; set; }

	public int InboundSuccessfulCalls { get; set; }

	public int InboundFailedCalls { get; set; }

	public int InboundVoicemailCalls { get; set; }

	public int OutboundDomesticCalls { get; set; }

	public int OutboundInternationalCalls { get; set; }

	public long OutboundDomesticDurationSeconds { get; set; }

	public long OutboundInternationalDurationSeconds { get; set; }

	public int OutboundSuccessfulCalls { get; set; }

	public int OutboundFailedCalls { get; set; }

	public int OutboundVoicemailCalls { get; set; }
}
