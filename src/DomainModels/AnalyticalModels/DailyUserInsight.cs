/*
 * Holds one user's entry for a Date: one CallInsights object for outbound calls, another for
 * inbound calls, and a list of UserStatus values.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Insights;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class DailyUserInsight : Entity
{
	public string UserId { get; set; } = string.Empty;

	/// <summary>
	/// Both insight objects and the status list start out empty rather than null, so code can read
	/// or add to them right after construction.
	/// </summary>
	public DailyUserInsight()
	{
		OutboundCallInsight = new CallInsights();
		InboundCallInsight = new CallInsights();
		UserStatuses = new List<UserStatus>();
	}

	public DateTime Date { get; set; }

	public CallInsights OutboundCallInsight { get; set; }

	public CallInsights InboundCallInsight { get; set; }

	public List<UserStatus> UserStatuses { get; set; }
}
