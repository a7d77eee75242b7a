/*
 * Seeds one tenant's calls, users, a team, bookmark events and actions, then checks the daily
 * usage rows the aggregation service builds from them, along with the ranges and dashboard read
 * back from those rows. Each aggregation test seeds under its own tenant code, so the tests can
 * share one database without their rows mixing. A first run for a day writes the rows. A plain
 * rerun leaves them as they are, and only a forced rerun rebuilds them from the current calls. The
 * session test starts, heartbeats, ends and times out user sessions, reading the stored periods
 * back to check the durations and end times.
 */
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Requests;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;
using Microsoft.EntityFrameworkCore;

namespace Datastore.Tests;

/// <summary>
/// The DatabaseFixture and its host are shared by every test in the class, so rows from one test
/// are still there in the next; the distinct tenant codes are what keep the counts exact.
/// </summary>
public class AggregationTests : IClassFixture<DatabaseFixture>
{
    /// <summary>
    /// Midnight UTC on a fixed date, so that seeded calls at Day plus some hours fall on one
    /// aggregation day and calls after Day.AddDays(1) fall on the next.
    /// </summary>
    private static readonly DateTime Day = new(2024, 3, 5, 0, 0, 0, DateTimeKind.Utc);
    private readonly TestHost _host;

    public AggregationTests(DatabaseFixture database) => _host = database.Host;

    /// <summary>
    /// An unanswered call gets no answer or end time and counts only through its status; an
    /// answered one is answered 5 seconds in and ends at startedAt plus seconds, and
    /// CallDurationSeconds is always the given seconds (0 is passed for the unanswered call2).
    /// Every call uses the same +44 customer number and the tenant's one team.
    /// </summary>
    private static CallLog Call(string tenant, string userId, CallType direction, DateTime startedAt, bool answered, int seconds = 60) => new()
    {
        TenantCode = tenant, UserId = userId, TeamId = tenant + "-team", CallDirection = direction,
        CustomerPhone = "+447700900123", Status = "completed", StartedAtUtc = startedAt,
        AnsweredAtUtc = answered ? startedAt.AddSeconds(5) : null,
        EndedAtUtc = answered ? startedAt.AddSeconds(seconds) : null, CallDurationSeconds = seconds
    };

    /// <summary>Two users of one team: three calls on Day (and one the day after), three bookmark
    /// events (two of one rule) and two actions of that rule, one completed.</summary>
    private async Task SeedAsync(string tenant)
    {
        await using var scope = _host.Scope();
        var context = _host.Get<CyvitixDbContext>(scope);
        context.Add(new Team { Id = tenant + "-team", TenantCode = tenant, Name = "Sales" });
        foreach (var userId in new[] { tenant + "-u1", tenant + "-u2" })
            context.Add(new User { Id = userId, TenantCode = tenant, DisplayName = userId });
        var rule = new BookmarkRule { TenantCode = tenant, Name = "Pricing" };
        // call1 and call2 belong to u1 and call3 to u2, all on Day; nextDay, also u2's, lands an
        // hour into the following day and must be left out of Day's rows.
        var call1 = Call(tenant, tenant + "-u1", CallType.IncomingCall, Day.AddHours(9), answered: true);
        var call2 = Call(tenant, tenant + "-u1", CallType.OutgoingCall, Day.AddHours(10), answered: false, seconds: 0);
        var call3 = Call(tenant, tenant + "-u2", CallType.IncomingCall, Day.AddHours(11), answered: true, seconds: 120);
        var nextDay = Call(tenant, tenant + "-u2", CallType.IncomingCall, Day.AddDays(1).AddHours(1), answered: true);
        var event1 = new BookmarkEvent { TenantCode = tenant, CallId = call1.Id, RuleId = rule.Id, ExternalRecordId = "r1", Channel = "agent", Timestamp = Day.AddHours(9) };
        var event2 = new BookmarkEvent { TenantCode = tenant, CallId = call3.Id, RuleId = rule.Id, ExternalRecordId = "r2", Channel = "customer", Timestamp = Day.AddHours(11) };
        // event3 has no RuleId, so it counts toward the tenant's bookmark total (3) but not toward
        // the Pricing rule's usage row.
        var event3 = new BookmarkEvent { TenantCode = tenant, CallId = call3.Id, ExternalRecordId = "r3", Channel = "customer", Timestamp = Day.AddHours(11) };
        // Both actions share the Pricing rule through event1 and event2; the completed one sits on
        // u1's call1 and the pending one on u2's call3, which gives each user one assigned action.
        context.AddRange(rule, call1, call2, call3, nextDay, event1, event2, event3,
            new BookmarkEventAction { TenantCode = tenant, CallId = call1.Id, BookmarkEventId = event1.Id, ActionType = ActionType.Task, ActionDescription = "Follow up",
                Status = ActionExecutionStatus.Completed, CreatedDate = Day.AddHours(9), CompletedAt = Day.AddHours(10) },
            new BookmarkEventAction { TenantCode = tenant, CallId = call3.Id, BookmarkEventId = event2.Id, ActionType = ActionType.Task, ActionDescription = "Follow up",
                Status = ActionExecutionStatus.Pending, CreatedDate = Day.AddHours(11) });
        await context.SaveChangesAsync();
    }

    [Fact]
    public async Task RunDailyAggregation_WritesTheDaysRowsAndAForcedRerunReplacesThem()
    {
        const string tenant = "agg-run";
        await SeedAsync(tenant);

        await using (var scope = _host.Scope())
        {
            var service = _host.Get<IAggregationService>(scope);
            // Before any run, the day reports NotStarted rather than failing.
            Assert.Equal(AggregationJobStatusType.NotStarted, (await service.GetAggregationStatusAsync(tenant, Day)).Status);
            // The run is given 15:00 on Day, yet the reads by Day find its rows, so the run works
            // on the calendar day of the time it is handed.
            await service.RunDailyAggregationAsync(tenant, Day.AddHours(15));

            var status = await service.GetAggregationStatusAsync(tenant, Day);
            // Expected row counts are one tenant row, one row per active user (2), the single
            // team, one row for the one rule with events, and one action row for that rule's Task
            // actions.
            Assert.Equal((AggregationJobStatusType.Completed, 1, 2, 1, 1, 1),
                (status.Status, status.TenantUsageCount, status.UserUsageCount, status.TeamUsageCount, status.BookmarkUsageCount, status.BookmarkActionUsageCount));

            var tenantUsage = await service.GetTenantUsageAsync(tenant, Day);
            // Calls on Day are 3: 2 inbound and 1 outbound, 2 answered and 1 not. The duration sum
            // is 60 + 0 + 120 = 180 seconds.
            Assert.Equal((3, 2, 1, 2, 1, 180L), (tenantUsage.TotalCalls, tenantUsage.InboundCalls, tenantUsage.OutboundCalls,
                tenantUsage.SuccessfulCalls, tenantUsage.FailedCalls, tenantUsage.TotalCallDurationSeconds));
            // Bookmark events count all three, rule or not. All 3 calls go to a +44 number and so
            // count as domestic.
            Assert.Equal((2, 3, 2, 1, 3), (tenantUsage.ActiveUsers, tenantUsage.TotalBookmarkEvents, tenantUsage.TotalActionsTriggered,
                tenantUsage.ActionsCompleted, tenantUsage.DomesticCalls));

            var users = await service.GetAllUsersUsageAsync(tenant, Day);
            var user1 = users.Single(u => u.UserId == tenant + "-u1");
            // u1 has call1 and call2; its one assigned action is the completed one on call1.
            Assert.Equal((2, 1, 1), (user1.TotalCalls, user1.ActionsAssigned, user1.ActionsCompleted));
            var user2 = users.Single(u => u.UserId == tenant + "-u2");
            // On Day u2 has only call3 answered; its action on call3 is still pending.
            Assert.Equal((1, 1, 0), (user2.SuccessfulCalls, user2.ActionsAssigned, user2.ActionsCompleted));
            var team = await service.GetTeamUsageAsync(tenant, tenant + "-team", Day);
            // The team row adds up both users' calls, 2 + 1 = 3, across 2 active users.
            Assert.Equal((3, 2), (team.TotalCalls, team.ActiveUsers));

            var ruleUsage = Assert.Single(await service.GetAllBookmarkUsageForDateAsync(tenant, Day));
            // TriggerCount 2 is event1 and event2, on two different calls; the agent/customer
            // split comes from their Channel strings.
            Assert.Equal((2, 2, 1, 1), (ruleUsage.TriggerCount, ruleUsage.UniqueCallCount, ruleUsage.AgentChannelCount, ruleUsage.CustomerChannelCount));
            var actionUsage = Assert.Single(await service.GetBookmarkActionUsageAsync(tenant, ruleUsage.BookmarkRuleId, Day, Day));
            // CompletionRate is Completed over TotalTriggered, 1 / 2 = 0.5.
            Assert.Equal((ActionType.Task, 2, 1, 1, 0.5), (actionUsage.ActionType, actionUsage.TotalTriggered, actionUsage.Completed, actionUsage.Pending, actionUsage.CompletionRate));
        }

        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            // A call added after the first run, on Day at 16:00, shows whether a rerun picks it
            // up.
            context.Add(Call(tenant, tenant + "-u2", CallType.OutgoingCall, Day.AddHours(16), answered: true));
            await context.SaveChangesAsync();
        }

        await using (var scope = _host.Scope())
        {
            var service = _host.Get<IAggregationService>(scope);
            // Without forceReaggregation the existing rows stay as they are, so the new call is
            // not counted and the total is still 3.
            await service.RunDailyAggregationAsync(tenant, Day);
            Assert.Equal(3, (await service.GetTenantUsageAsync(tenant, Day)).TotalCalls);

            // A forced rerun rebuilds every row kind for the day. The total becomes 4, u2 has
            // call3 plus the new call, and the team goes to 4. The bookmark rows are rebuilt
            // rather than added to, so the trigger count stays 2 and there is still one action
            // row.
            await service.RunDailyAggregationAsync(tenant, Day, forceReaggregation: true);
            Assert.Equal(4, (await service.GetTenantUsageAsync(tenant, Day)).TotalCalls);
            Assert.Equal(2, (await service.GetUserUsageAsync(tenant, tenant + "-u2", Day)).TotalCalls);
            Assert.Equal(4, (await service.GetTeamUsageAsync(tenant, tenant + "-team", Day)).TotalCalls);
            Assert.Equal(2, Assert.Single(await service.GetAllBookmarkUsageForDateAsync(tenant, Day)).TriggerCount);
            Assert.Equal(1, (await service.GetAggregationStatusAsync(tenant, Day)).BookmarkActionUsageCount);
        }
    }

    [Fact]
    public async Task BackfillAggregations_RunsEveryDayAndFeedsTheDashboard()
    {
        const string tenant = "agg-backfill";
        await SeedAsync(tenant);

        await using var scope = _host.Scope();
        var service = _host.Get<IAggregationService>(scope);
        // The backfill covers both ends of the range, so Day and the next day each get their rows.
        await service.BackfillAggregationsAsync(tenant, Day, Day.AddDays(1));

        var days = await service.GetTenantUsageRangeAsync(tenant, Day, Day.AddDays(1));
        // Day has 3 calls and the next day has only nextDay.
        Assert.Equal(new[] { 3, 1 }, days.Select(d => d.TotalCalls));
        // u1 has no calls on the next day, so only one row comes back for it, not a zero row.
        Assert.Equal(new[] { 2 }, (await service.GetUserUsageRangeAsync(tenant, tenant + "-u1", Day, Day.AddDays(1))).Select(d => d.TotalCalls));
        Assert.Equal(new[] { 3, 1 }, (await service.GetTeamUsageRangeAsync(tenant, tenant + "-team", Day, Day.AddDays(1))).Select(d => d.TotalCalls));

        var dashboard = await service.GetTenantDashboardAsync(tenant, Day, Day.AddDays(1));
        // Over both days there are 4 calls, 3 of them answered. Their durations sum to 60 + 0 +
        // 120 + 60 = 240 seconds, which is 4 minutes, and 240 / 4 calls gives an average of 60
        // seconds.
        Assert.Equal((4, 3, 1, 240 / 60L, 60.0), (dashboard.TotalCalls, dashboard.SuccessfulCalls, dashboard.FailedCalls,
            dashboard.TotalDurationMinutes, dashboard.AverageCallDurationSeconds));
        Assert.Equal((2, 1, 0.25, 2), (dashboard.TotalActionsTriggered, dashboard.ActionsCompleted, dashboard.ActionCompletionRate, dashboard.ActiveUsers));
        // On Day, 1 of 2 actions is completed, giving 0.5. The next day has no actions and yields
        // 0 rather than an error.
        Assert.Equal(new[] { 0.5, 0 }, dashboard.DailyTrend.Select(p => p.ActionCompletionRate));

        // A tenant with no rows gets a zeroed dashboard, not an exception.
        var empty = await service.GetTenantDashboardAsync("agg-none", Day, Day);
        Assert.Equal(0, empty.TotalCalls);
    }

    [Fact]
    public async Task Sessions_StartHeartbeatEndAndCloseStale()
    {
        const string tenant = "agg-sessions";
        await using var scope = _host.Scope();
        var service = _host.Get<IAggregationService>(scope);
        var context = _host.Get<CyvitixDbContext>(scope);

        // Starting a second session for the same user, from another client, leaves the first one
        // inactive. The user then has one active session.
        var first = await service.StartSessionAsync(new StartSessionRequest { TenantCode = tenant, UserId = "u1", ClientType = "Web" });
        var second = await service.StartSessionAsync(new StartSessionRequest { TenantCode = tenant, UserId = "u1", ClientType = "Android" });
        Assert.False((await context.UserActivePeriods.AsNoTracking().SingleAsync(s => s.Id == first.Id)).IsActive);
        Assert.Equal(second.Id, (await service.GetActiveSessionAsync(tenant, "u1")).Id);

        // second is tracked by the scope's context, so saving the context writes a backdated
        // LastActivityAt that UpdateActivityAsync then reads.
        second.LastActivityAt = DateTime.UtcNow.AddSeconds(-120);
        await context.SaveChangesAsync();
        // A 120-second gap since the last activity is added to active time.
        await service.UpdateActivityAsync(second.Id);
        second.LastActivityAt = DateTime.UtcNow.AddSeconds(-600);
        await context.SaveChangesAsync();
        // A 600-second gap is added to idle time instead. The ±1 second ranges below allow for the
        // clock moving between the backdating and the call.
        await service.UpdateActivityAsync(second.Id);
        var beaten = await context.UserActivePeriods.AsNoTracking().SingleAsync(s => s.Id == second.Id);
        Assert.InRange(beaten.ActiveDurationSeconds, 119, 121);
        Assert.InRange(beaten.IdleDurationSeconds, 599, 601);

        var ended = await service.EndSessionAsync(second.Id);
        Assert.False(ended.IsActive);
        Assert.NotNull(ended.SessionEnd);
        Assert.Null(await service.GetActiveSessionAsync(tenant, "u1"));
        // Ending an unknown session id throws InvalidOperationException rather than returning
        // null.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.EndSessionAsync(Guid.NewGuid()));
        // Both of u1's sessions started within the last hour: the one closed by the second start
        // and the one ended here.
        Assert.Equal(2, (await service.GetUserSessionsAsync(tenant, "u1", DateTime.UtcNow.AddHours(-1), DateTime.UtcNow)).Count);

        var stale = await service.StartSessionAsync(new StartSessionRequest { TenantCode = tenant, UserId = "u2" });
        var fresh = await service.StartSessionAsync(new StartSessionRequest { TenantCode = tenant, UserId = "u3" });
        // The stale session's last activity is moved back to Day, far past the 30-minute limit.
        // The fresh one keeps a current timestamp.
        stale.LastActivityAt = Day;
        await context.SaveChangesAsync();
        // Exactly one session is closed, the stale one, and only the fresh session stays active.
        Assert.Equal(1, await service.CloseStaleSessionsAsync(TimeSpan.FromMinutes(30)));
        Assert.Equal(fresh.Id, Assert.Single(await service.GetActiveSessionsAsync(tenant)).Id);
        // The closed session ends at its last activity time, not at the time it was closed.
        Assert.Equal(Day, (await context.UserActivePeriods.AsNoTracking().SingleAsync(s => s.Id == stale.Id)).SessionEnd);
    }
}
