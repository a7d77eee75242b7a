/*
 * Builds one day of usage summaries for a tenant from raw call logs, bookmark events, bookmark
 * actions, AI insights and user sessions, and stores them in five aggregate tables. It also tracks
 * user sessions and reads the stored summaries back. RunDailyAggregationAsync is the entry point:
 * it cuts the date to midnight, skips a day that already has a tenant row unless forced, removes
 * the old set when forced, then runs five aggregators in turn. Each aggregator queries its own
 * half-open day window and inserts rows through its repository. Session methods keep a
 * UserActivePeriod per login: starting closes the user's open ones, activity pings split elapsed
 * time into active or idle, and a sweep closes sessions that have gone quiet.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Requests;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation
{
    using CallLog = CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog;

    /// <summary>
    /// Service for managing analytical aggregations and session tracking.
    /// </summary>
    public class AggregationService : IAggregationService
    {
        /// <summary>
        /// Each repository is used here only to insert or update rows of one table; every read in
        /// this class goes through GetDbContext instead.
        /// </summary>
        private readonly IEntityV2Repository<DailyTenantUsage> _tenantUsageRepository;
        private readonly IEntityV2Repository<DailyUserUsage> _userUsageRepository;
        private readonly IEntityV2Repository<DailyTeamUsage> _teamUsageRepository;
        private readonly IEntityV2Repository<DailyBookmarkUsage> _bookmarkUsageRepository;
        private readonly IEntityV2Repository<DailyBookmarkActionUsage> _bookmarkActionUsageRepository;
        private readonly IEntityV2Repository<UserActivePeriod> _sessionRepository;
        private readonly ILogger<AggregationService> _logger;

        /// <summary>
        /// The constructor only stores its arguments and checks none of them, so a null repository
        /// surfaces only when a method that uses it runs.
        /// </summary>
        public AggregationService(
            IEntityV2Repository<DailyTenantUsage> tenantUsageRepository,
            IEntityV2Repository<DailyUserUsage> userUsageRepository,
            IEntityV2Repository<DailyTeamUsage> teamUsageRepository,
            IEntityV2Repository<DailyBookmarkUsage> bookmarkUsageRepository,
            IEntityV2Repository<DailyBookmarkActionUsage> bookmarkActionUsageRepository,
            IEntityV2Repository<UserActivePeriod> sessionRepository,
            ILogger<AggregationService> logger)
        {
            _tenantUsageRepository = tenantUsageRepository;
            _userUsageRepository = userUsageRepository;
            _teamUsageRepository = teamUsageRepository;
            _bookmarkUsageRepository = bookmarkUsageRepository;
            _bookmarkActionUsageRepository = bookmarkActionUsageRepository;
            _sessionRepository = sessionRepository;
            _logger = logger;
        }

        /// <summary>
        /// All queries in this class, and the forced delete, use the context returned by the tenant
        /// usage repository, whichever table they touch.
        /// </summary>
        private CyvitixDbContext GetDbContext() => _tenantUsageRepository.GetContext();
        #region Aggregation Service

        /// <summary>
        /// Runs the five aggregation steps for one tenant and day in sequence. Any exception is
        /// logged and rethrown, so callers see the failure; steps that finished before the throw
        /// are not undone by this method.
        /// </summary>
        public async Task RunDailyAggregationAsync(string tenantCode, DateTime date, bool forceReaggregation = false, CancellationToken cancellationToken = default)
        {
            // Dropping the time part makes every later equality and range check work on whole
            // days: inputs of 08:00 and 15:30 on the same day select the same rows.
            date = date.Date;
            _logger.LogInformation("Starting daily aggregation for tenant {TenantCode} on {Date}", tenantCode, date);

            try
            {
                // Only the tenant-level row is checked. It acts as the marker that the day has
                // been aggregated, and GetAggregationStatusAsync reads the same row to report
                // status.
                var existingUsage = await GetDbContext().DailyTenantUsages
                    .FirstOrDefaultAsync(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted, cancellationToken);

                // Without force, an already aggregated day is left untouched. When no tenant row
                // exists the aggregation runs whether or not force is set.
                if (existingUsage != null && !forceReaggregation)
                {
                    _logger.LogInformation("Aggregation already exists for {TenantCode} on {Date}", tenantCode, date);
                    return;
                }

                // Re-running deletes every aggregate row for the day first. The steps below
                // then insert fresh rows, so each aggregate table holds only one live set per
                // tenant and day.
                if (forceReaggregation && existingUsage != null)
                {
                    await DeleteExistingAggregationsAsync(tenantCode, date, cancellationToken);
                }

                // Each aggregator reads its own source tables and none reads another's output, so
                // the order only decides which rows are already written if a later step throws.
                await AggregateTenantUsageAsync(tenantCode, date, cancellationToken);
                await AggregateUserUsageAsync(tenantCode, date, cancellationToken);
                await AggregateTeamUsageAsync(tenantCode, date, cancellationToken);
                await AggregateBookmarkUsageAsync(tenantCode, date, cancellationToken);
                await AggregateBookmarkActionUsageAsync(tenantCode, date, cancellationToken);

                _logger.LogInformation("Completed daily aggregation for tenant {TenantCode} on {Date}", tenantCode, date);
            }
            catch (Exception ex)
            {
                // The exception is rethrown after logging; BackfillAggregationsAsync relies on
                // this to log and skip a failed day.
                _logger.LogError(ex, "Error during daily aggregation for tenant {TenantCode} on {Date}", tenantCode, date);
                throw;
            }
        }

        /// <summary>
        /// Builds a single DailyTenantUsage from the tenant's calls, bookmark events and actions in
        /// the day window and inserts it. It inserts without checking for an existing row, so
        /// removing an older row is left to the caller.
        /// </summary>
        public async Task<DailyTenantUsage> AggregateTenantUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default)
        {
            date = date.Date;
            // The window is half-open: a call started at 23:59:59 belongs to this day, one started
            // at 00:00:00 of the next day does not.
            var nextDate = date.AddDays(1);

            var dbContext = GetDbContext();
            // Calls are loaded whole because several counts, sums, the international split and the
            // sentiment lookup all run over the same in-memory list.
            var calls = await dbContext.CallLogs
                .Where(c => c.TenantCode == tenantCode && !c.IsDeleted &&
                           c.StartedAtUtc >= date && c.StartedAtUtc < nextDate)
                .ToListAsync(cancellationToken);

            // Bookmark events only need a total, so this runs as a database count without loading
            // any rows.
            var bookmarkEvents = await dbContext.BookmarkEvents
                .Where(be => be.TenantCode == tenantCode && !be.IsDeleted &&
                           be.Timestamp >= date && be.Timestamp < nextDate)
                .CountAsync(cancellationToken);

            // Actions are bucketed by the day they were created, not the day they completed. An
            // action created today and completed tomorrow counts as not completed in today's row.
            var actions = await dbContext.BookmarkEventActions
                .Where(a => a.TenantCode == tenantCode && !a.IsDeleted &&
                           a.CreatedDate >= date && a.CreatedDate < nextDate)
                .ToListAsync(cancellationToken);

            // Splits the calls into domestic and international counts and durations; its
            // CountryBreakdown is stored below as a JSON string.
            var internationalStats = InternationalCallClassifier.GetStats(calls);

            // SuccessfulCalls and FailedCalls use the same predicate, one negated, so they always
            // add up to TotalCalls. StorageUsedBytes is written as zero. ActionsCompleted counts
            // only actions whose status is Completed at the moment this runs, so re-running the
            // day later can raise it.
            var tenantUsage = new DailyTenantUsage
            {
                TenantCode = tenantCode,
                Date = date,
                TotalCalls = calls.Count,
                InboundCalls = calls.Count(c => c.CallDirection == CallType.IncomingCall),
                OutboundCalls = calls.Count(c => c.CallDirection == CallType.OutgoingCall),
                SuccessfulCalls = calls.Count(c => IsSuccessfulCall(c)),
                FailedCalls = calls.Count(c => !IsSuccessfulCall(c)),
                TotalCallDurationSeconds = calls.Sum(c => c.CallDurationSeconds),
                TotalRecordingDurationSeconds = calls.Sum(c => c.CallDurationSeconds),
                TotalTranscriptionDurationSeconds = calls.Sum(c => c.CallDurationSeconds),

                // International tracking
                DomesticCalls = internationalStats.DomesticCalls,
                InternationalCalls = internationalStats.InternationalCalls,
                DomesticCallDurationSeconds = internationalStats.DomesticCallDurationSeconds,
                InternationalCallDurationSeconds = internationalStats.InternationalCallDurationSeconds,
                InternationalCallCountries = JsonSerializer.Serialize(internationalStats.CountryBreakdown),

                AverageDispositionScore = CalculateAverageDispositionScore(calls),
                AverageSentimentScore = await CalculateAverageSentimentScoreAsync(calls, cancellationToken),
                ActiveUsers = calls.Select(c => c.UserId).Distinct().Count(),
                TotalBookmarkEvents = bookmarkEvents,
                StorageUsedBytes = 0,
                TotalActionsTriggered = actions.Count,
                ActionsCompleted = actions.Count(a => a.Status == ActionExecutionStatus.Completed)
            };

            // The row is handed to the repository under the tenant code; the method then only logs
            // and returns it.
            await _tenantUsageRepository.AddAsync(tenantCode, tenantUsage, cancellationToken);
            _logger.LogDebug("Aggregated tenant usage for {TenantCode} on {Date}: {TotalCalls} calls",
                tenantCode, date, tenantUsage.TotalCalls);

            return tenantUsage;
        }

        /// <summary>
        /// Produces one DailyUserUsage per user with at least one call that day; a user with
        /// sessions or actions but no calls gets no row. Calls with a null or empty UserId are left
        /// out, so per-user totals can add up to less than the tenant's TotalCalls.
        /// </summary>
        public async Task<List<DailyUserUsage>> AggregateUserUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default)
        {
            date = date.Date;
            var nextDate = date.AddDays(1);

            var dbContext = GetDbContext();
            var userGroups = await dbContext.CallLogs
                .Where(c => c.TenantCode == tenantCode && !c.IsDeleted &&
                           c.StartedAtUtc >= date && c.StartedAtUtc < nextDate &&
                           !string.IsNullOrEmpty(c.UserId))
                .GroupBy(c => c.UserId!)
                .ToListAsync(cancellationToken);

            var userUsages = new List<DailyUserUsage>();

            foreach (var userGroup in userGroups)
            {
                var userId = userGroup.Key;
                // The group's calls are materialized once and reused for counts, the international
                // split and the sentiment lookup.
                var calls = userGroup.ToList();

                // The user's actions are those on the user's calls of the day. The query runs once
                // per user, not once overall.
                var callIds = calls.Select(c => c.Id).ToList();
                // Contains on the in-memory id list becomes an IN over this user's call ids. The
                // created-day filter still applies, so an action created the next day for one of
                // today's calls is not counted here. This query, the session query and the
                // sentiment query run once per user.
                var userActions = await dbContext.BookmarkEventActions
                    .Where(a => a.TenantCode == tenantCode && !a.IsDeleted && callIds.Contains(a.CallId) &&
                               a.CreatedDate >= date && a.CreatedDate < nextDate)
                    .ToListAsync(cancellationToken);

                // Sessions are attributed by start time: one that starts at 23:50 and runs past
                // midnight counts wholly for the day it started.
                var sessions = await dbContext.UserActivePeriods
                    .Where(s => s.TenantCode == tenantCode && s.UserId == userId &&
                               s.SessionStart >= date && s.SessionStart < nextDate && !s.IsDeleted)
                    .ToListAsync(cancellationToken);

                var internationalStats = InternationalCallClassifier.GetStats(calls);

                // ActiveTimeSeconds sums the ActiveDurationSeconds that UpdateActivityAsync
                // accumulates; idle time kept on the session is not included. Talk, hold, wrap-up,
                // channel sentiment and bookmark counts are written as zero. The completion-time
                // helper receives all of the user's actions and keeps only those with both
                // timestamps.
                var userUsage = new DailyUserUsage
                {
                    TenantCode = tenantCode,
                    UserId = userId,
                    Date = date,
                    TotalCalls = calls.Count,
                    InboundCalls = calls.Count(c => c.CallDirection == CallType.IncomingCall),
                    OutboundCalls = calls.Count(c => c.CallDirection == CallType.OutgoingCall),
                    SuccessfulCalls = calls.Count(c => IsSuccessfulCall(c)),
                    FailedCalls = calls.Count(c => !IsSuccessfulCall(c)),
                    TotalCallDurationSeconds = calls.Sum(c => c.CallDurationSeconds),
                    TotalTalkTimeSeconds = 0,
                    TotalHoldTimeSeconds = 0,
                    TotalWrapUpTimeSeconds = 0,
                    DomesticCalls = internationalStats.DomesticCalls,
                    InternationalCalls = internationalStats.InternationalCalls,
                    DomesticCallDurationSeconds = internationalStats.DomesticCallDurationSeconds,
                    InternationalCallDurationSeconds = internationalStats.InternationalCallDurationSeconds,
                    TopInternationalCountry = internationalStats.TopInternationalCountry,
                    AverageDispositionScore = CalculateAverageDispositionScore(calls),
                    AverageSentimentScore = await CalculateAverageSentimentScoreAsync(calls, cancellationToken),
                    CustomerSentimentAvg = 0,
                    AgentSentimentAvg = 0,
                    ActiveTimeSeconds = sessions.Sum(s => s.ActiveDurationSeconds),
                    BookmarkEventsTriggered = 0,
                    ActionsAssigned = userActions.Count,
                    ActionsCompleted = userActions.Count(a => a.Status == ActionExecutionStatus.Completed),
                    AvgActionCompletionTimeSeconds = CalculateAvgCompletionTime(userActions)
                };

                userUsages.Add(userUsage);
            }

            // An empty list skips the repository call; the empty list is still returned and logged
            // with a count of zero.
            if (userUsages.Any())
            {
                await _userUsageRepository.AddRangeAsync(tenantCode, userUsages.ToArray(), cancellationToken: cancellationToken);
            }

            _logger.LogDebug("Aggregated {Count} user usages for {TenantCode} on {Date}", userUsages.Count, tenantCode, date);
            return userUsages;
        }

        /// <summary>
        /// Produces one DailyTeamUsage per non-empty TeamId present on the day's calls; calls
        /// without a team appear in no team row.
        /// </summary>
        public async Task<List<DailyTeamUsage>> AggregateTeamUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default)
        {
            date = date.Date;
            var nextDate = date.AddDays(1);

            var dbContext = GetDbContext();
            var callsByTeam = await dbContext.CallLogs
                .Where(c => c.TenantCode == tenantCode && !c.IsDeleted &&
                           c.StartedAtUtc >= date && c.StartedAtUtc < nextDate &&
                           !string.IsNullOrEmpty(c.TeamId))
                .GroupBy(c => c.TeamId!)
                .ToListAsync(cancellationToken);

            var teamUsages = new List<DailyTeamUsage>();

            foreach (var teamGroup in callsByTeam)
            {
                var teamId = teamGroup.Key;
                var calls = teamGroup.ToList();

                var internationalStats = InternationalCallClassifier.GetStats(calls);

                // Regroups the team's calls by UserId in memory and orders users by their average
                // disposition score. OrderByDescending is stable, so on a tie the user whose group
                // came first wins. A null UserId forms its own group and can be chosen.
                var topPerformer = calls
                    .GroupBy(c => c.UserId)
                    .Select(g => new { UserId = g.Key, AvgScore = CalculateAverageDispositionScore(g.ToList()) })
                    .OrderByDescending(x => x.AvgScore)
                    .FirstOrDefault();

                // Only call-derived values are computed for teams; talk, hold, bookmark and action
                // fields are written as zero.
                var teamUsage = new DailyTeamUsage
                {
                    TenantCode = tenantCode,
                    TeamId = teamId,
                    Date = date,
                    TotalCalls = calls.Count,
                    InboundCalls = calls.Count(c => c.CallDirection == CallType.IncomingCall),
                    OutboundCalls = calls.Count(c => c.CallDirection == CallType.OutgoingCall),
                    SuccessfulCalls = calls.Count(c => IsSuccessfulCall(c)),
                    FailedCalls = calls.Count(c => !IsSuccessfulCall(c)),
                    TotalCallDurationSeconds = calls.Sum(c => c.CallDurationSeconds),
                    TotalTalkTimeSeconds = 0,
                    TotalHoldTimeSeconds = 0,
                    DomesticCalls = internationalStats.DomesticCalls,
                    InternationalCalls = internationalStats.InternationalCalls,
                    AverageDispositionScore = CalculateAverageDispositionScore(calls),
                    AverageSentimentScore = await CalculateAverageSentimentScoreAsync(calls, cancellationToken),
                    ActiveUsers = calls.Select(c => c.UserId).Distinct().Count(),
                    TopPerformerUserId = topPerformer?.UserId,
                    TotalBookmarkEvents = 0,
                    TotalActionsAssigned = 0,
                    ActionsCompleted = 0
                };

                teamUsages.Add(teamUsage);
            }

            // As with users, an empty day writes nothing but still returns and logs an empty list.
            if (teamUsages.Any())
            {
                await _teamUsageRepository.AddRangeAsync(tenantCode, teamUsages.ToArray(), cancellationToken: cancellationToken);
            }

            _logger.LogDebug("Aggregated {Count} team usages for {TenantCode} on {Date}", teamUsages.Count, tenantCode, date);
            return teamUsages;
        }

        /// <summary>
        /// Produces one DailyBookmarkUsage per bookmark rule that fired that day; events without a
        /// RuleId are excluded before grouping.
        /// </summary>
        public async Task<List<DailyBookmarkUsage>> AggregateBookmarkUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default)
        {
            date = date.Date;
            var nextDate = date.AddDays(1);

            var dbContext = GetDbContext();
            var eventsByRule = await dbContext.BookmarkEvents
                .Where(be => be.TenantCode == tenantCode && !be.IsDeleted &&
                           be.Timestamp >= date && be.Timestamp < nextDate &&
                           be.RuleId != null)
                .GroupBy(be => be.RuleId!.Value)
                .ToListAsync(cancellationToken);

            var bookmarkUsages = new List<DailyBookmarkUsage>();

            foreach (var ruleGroup in eventsByRule)
            {
                var ruleId = ruleGroup.Key;
                var events = ruleGroup.ToList();

                // UniqueCallCount counts two firings on the same call once. Channel is matched
                // after ToLower, so any casing works, while an event with another or a null
                // channel counts in TriggerCount but in neither channel count. Example: channels
                // Agent, CUSTOMER and null give TriggerCount 3, AgentChannelCount 1,
                // CustomerChannelCount 1.
                var bookmarkUsage = new DailyBookmarkUsage
                {
                    TenantCode = tenantCode,
                    BookmarkRuleId = ruleId,
                    Date = date,
                    TriggerCount = events.Count,
                    UniqueCallCount = events.Select(e => e.CallId).Distinct().Count(),
                    AgentChannelCount = events.Count(e => e.Channel?.ToLower() == "agent"),
                    CustomerChannelCount = events.Count(e => e.Channel?.ToLower() == "customer")
                };

                bookmarkUsages.Add(bookmarkUsage);
            }

            if (bookmarkUsages.Any())
            {
                await _bookmarkUsageRepository.AddRangeAsync(tenantCode, bookmarkUsages.ToArray(), cancellationToken: cancellationToken);
            }

            _logger.LogDebug("Aggregated {Count} bookmark usages for {TenantCode} on {Date}", bookmarkUsages.Count, tenantCode, date);
            return bookmarkUsages;
        }

        /// <summary>
        /// Produces one DailyBookmarkActionUsage per pair of rule and action type, from actions
        /// created that day whose parent event carries a rule.
        /// </summary>
        public async Task<List<DailyBookmarkActionUsage>> AggregateBookmarkActionUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default)
        {
            date = date.Date;
            var nextDate = date.AddDays(1);

            var dbContext = GetDbContext();
            // Include loads the parent BookmarkEvent so its RuleId is available for grouping after
            // the query. The null checks in the filter are what make the null-forgiving accesses
            // in the GroupBy below hold.
            var actionsByRule = await dbContext.BookmarkEventActions
                .Include(a => a.BookmarkEvent)
                .Where(a => a.TenantCode == tenantCode && !a.IsDeleted &&
                           a.CreatedDate >= date && a.CreatedDate < nextDate &&
                           a.BookmarkEvent != null && a.BookmarkEvent.RuleId != null)
                .ToListAsync(cancellationToken);

            var actionUsages = new List<DailyBookmarkActionUsage>();

            // Grouping runs in memory on an anonymous key of rule and action type: two actions of
            // one type under one rule share a row, while the same type under two rules gives two
            // rows.
            var grouped = actionsByRule.GroupBy(a => new { RuleId = a.BookmarkEvent!.RuleId!.Value, a.ActionType });

            foreach (var group in grouped)
            {
                var actions = group.ToList();
                // Overdue counts pending actions older than 24 hours at run time, so those also
                // appear in Pending, and statuses other than Completed, Pending and Cancelled land
                // in no column. CompletionRate is a fraction, not a percent: 3 completed out of 4
                // gives 0.75. A group always has members, so the Count guard never takes the zero
                // branch.
                var actionUsage = new DailyBookmarkActionUsage
                {
                    TenantCode = tenantCode,
                    BookmarkRuleId = group.Key.RuleId,
                    ActionType = group.Key.ActionType,
                    Date = date,
                    TotalTriggered = actions.Count,
                    Completed = actions.Count(a => a.Status == ActionExecutionStatus.Completed),
                    Pending = actions.Count(a => a.Status == ActionExecutionStatus.Pending),
                    Overdue = actions.Count(a => IsOverdueAction(a)),
                    Cancelled = actions.Count(a => a.Status == ActionExecutionStatus.Cancelled),
                    CompletionRate = actions.Count > 0
                        ? (double)actions.Count(a => a.Status == ActionExecutionStatus.Completed) / actions.Count
                        : 0
                };

                actionUsages.Add(actionUsage);
            }

            if (actionUsages.Any())
            {
                await _bookmarkActionUsageRepository.AddRangeAsync(tenantCode, actionUsages.ToArray(), cancellationToken: cancellationToken);
            }

            _logger.LogDebug("Aggregated {Count} bookmark action usages for {TenantCode} on {Date}",
                actionUsages.Count, tenantCode, date);
            return actionUsages;
        }
        #endregion

        #region Session Tracking

        /// <summary>
        /// Opens a new session after closing every session still marked active for this tenant and
        /// user, so within this call the new session is the only active one the query would find.
        /// </summary>
        public async Task<UserActivePeriod> StartSessionAsync(StartSessionRequest request, CancellationToken cancellationToken = default)
        {
            var existingSessions = await GetDbContext().UserActivePeriods
                .Where(s => s.TenantCode == request.TenantCode &&
                           s.UserId == request.UserId &&
                           s.IsActive &&
                           !s.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var existing in existingSessions)
            {
                existing.IsActive = false;
                // Closed sessions end at the current time, not at their last activity, so their
                // total includes any quiet gap since the last ping. Example: a session started at
                // 09:00 and closed at 11:30 gets 9000 seconds.
                existing.SessionEnd = DateTime.UtcNow;
                existing.TotalDurationSeconds = (long)(existing.SessionEnd.Value - existing.SessionStart).TotalSeconds;
            }

            // Updates are written only when something was closed; the insert below happens either
            // way.
            if (existingSessions.Any())
            {
                await _sessionRepository.UpdateRangeAsync(existingSessions.ToArray(), cancellationToken);
            }

            // SessionStart and LastActivityAt each read the clock separately, so they can differ
            // slightly; the first UpdateActivityAsync measures from LastActivityAt.
            var newSession = new UserActivePeriod
            {
                TenantCode = request.TenantCode,
                UserId = request.UserId,
                SessionStart = DateTime.UtcNow,
                DeviceType = request.DeviceType,
                ClientType = request.ClientType,
                IpAddress = request.IpAddress,
                UserAgent = request.UserAgent,
                IsActive = true,
                LastActivityAt = DateTime.UtcNow
            };

            await _sessionRepository.AddAsync(request.TenantCode, newSession, cancellationToken);

            _logger.LogDebug("Started session {SessionId} for user {UserId}", newSession.Id, request.UserId);
            return newSession;
        }

        /// <summary>
        /// Ends a session by id. A missing or soft-deleted session throws
        /// InvalidOperationException. An already inactive session is not rejected: its SessionEnd
        /// and TotalDurationSeconds are overwritten with the current time.
        /// </summary>
        public async Task<UserActivePeriod> EndSessionAsync(Guid sessionId, CancellationToken cancellationToken = default)
        {
            var session = await GetDbContext().UserActivePeriods.FirstOrDefaultAsync(s => s.Id == sessionId && !s.IsDeleted, cancellationToken);

            if (session == null)
            {
                throw new InvalidOperationException($"Session {sessionId} not found");
            }

            session.IsActive = false;
            session.SessionEnd = DateTime.UtcNow;
            // The total is wall-clock time from start to end, covering active and idle time alike,
            // truncated to whole seconds by the cast.
            session.TotalDurationSeconds = (long)(session.SessionEnd.Value - session.SessionStart).TotalSeconds;

            await _sessionRepository.UpdateAsync(session, cancellationToken);

            _logger.LogDebug("Ended session {SessionId} for user {UserId}", sessionId, session.UserId);
            return session;
        }

        /// <summary>
        /// Heartbeat for one active session. An unknown, ended or deleted session is ignored with
        /// no exception and no write.
        /// </summary>
        public async Task UpdateActivityAsync(Guid sessionId, CancellationToken cancellationToken = default)
        {
            var session = await GetDbContext().UserActivePeriods.FirstOrDefaultAsync(s => s.Id == sessionId && s.IsActive && !s.IsDeleted, cancellationToken);

            if (session != null)
            {
                var now = DateTime.UtcNow;
                // With no earlier activity time the gap counts as zero and goes to the active
                // bucket, adding nothing.
                var timeSinceLastActivity = session.LastActivityAt.HasValue
                    ? (now - session.LastActivityAt.Value).TotalSeconds
                    : 0;

                // A gap under 300 seconds counts as active, a gap of 300 or more as idle, and the
                // whole gap goes to one bucket. Example: a ping 120 seconds after the last adds
                // 120 to ActiveDurationSeconds; one 600 seconds later adds 600 to
                // IdleDurationSeconds and nothing to active.
                if (timeSinceLastActivity < 300)
                {
                    session.ActiveDurationSeconds += (long)timeSinceLastActivity;
                }
                else
                {
                    session.IdleDurationSeconds += (long)timeSinceLastActivity;
                }

                // Moving LastActivityAt forward on every ping means the next ping measures only
                // the gap since this one, so no time is counted twice.
                session.LastActivityAt = now;
                await _sessionRepository.UpdateAsync(session, cancellationToken);
            }
        }

        /// <summary>
        /// Returns one active session or null. No ordering is applied, so if several active rows
        /// exist for the user, which one comes back is not defined.
        /// </summary>
        public async Task<UserActivePeriod?> GetActiveSessionAsync(string tenantCode, string userId, CancellationToken cancellationToken = default)
        {
            var dbContext = GetDbContext();
            return await dbContext.UserActivePeriods
            .FirstOrDefaultAsync(s =>
                s.TenantCode == tenantCode &&
                s.UserId == userId &&
                s.IsActive &&
                !s.IsDeleted,
                cancellationToken);
        }

        /// <summary>
        /// Sweeps sessions of every tenant at once, closing active sessions whose last activity is
        /// older than now minus the threshold. Example: a 30-minute threshold at 12:00 closes
        /// sessions last active before 11:30. Returns how many were closed.
        /// </summary>
        public async Task<int> CloseStaleSessionsAsync(TimeSpan inactivityThreshold, CancellationToken cancellationToken = default)
        {
            var dbContext = GetDbContext();
            var cutoffTime = DateTime.UtcNow.Subtract(inactivityThreshold);

            var staleSessions = await dbContext.UserActivePeriods
                .Where(s => s.IsActive && s.LastActivityAt < cutoffTime && !s.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var session in staleSessions)
            {
                session.IsActive = false;
                // The end is set to the last activity rather than now, so the quiet time before
                // the sweep is left out of TotalDurationSeconds.
                session.SessionEnd = session.LastActivityAt ?? DateTime.UtcNow;
                session.TotalDurationSeconds = (long)(session.SessionEnd.Value - session.SessionStart).TotalSeconds;
            }

            if (staleSessions.Any())
            {
                // All closed sessions are saved in one range update; with none, no write is made
                // but the zero count is still logged and returned.
                await _sessionRepository.UpdateRangeAsync(staleSessions.ToArray(), cancellationToken);
            }

            _logger.LogInformation("Closed {Count} stale sessions", staleSessions.Count);
            return staleSessions.Count;
        }
        #endregion

        #region Query Methods

        /// <summary>
        /// Exact-day lookup; the time part of the date argument is ignored.
        /// </summary>
        public async Task<DailyTenantUsage?> GetTenantUsageAsync(
            string tenantCode,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyTenantUsages
            .FirstOrDefaultAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);
        }

        /// <summary>
        /// Both ends are compared as whole days and are inclusive: from day 1 at 15:00 to day 3 at
        /// 08:00 returns the rows for days 1, 2 and 3, oldest first.
        /// </summary>
        public async Task<List<DailyTenantUsage>> GetTenantUsageRangeAsync(
            string tenantCode,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyTenantUsages
                .Where(u => u.TenantCode == tenantCode && u.Date >= fromDate.Date && u.Date <= toDate.Date && !u.IsDeleted)
                .OrderBy(u => u.Date)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Combines the stored daily tenant rows in the range into one summary. Days with no stored
        /// row are simply absent, not counted as zero. FromDate and ToDate are echoed as passed,
        /// time part included.
        /// </summary>
        public async Task<TenantDashboardResponse> GetTenantDashboardAsync(
            string tenantCode,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            var usages = await GetTenantUsageRangeAsync(tenantCode, fromDate, toDate, cancellationToken);

            // An empty range returns only the tenant and dates, with other fields at their
            // defaults. The check also keeps Average and Max below from throwing, since both throw
            // on an empty sequence.
            if (!usages.Any())
            {
                return new TenantDashboardResponse { TenantCode = tenantCode, FromDate = fromDate, ToDate = toDate };
            }

            // The call total is the denominator for the average duration and both percentages;
            // each division is guarded, so a range with rows but zero calls yields 0.
            var totalCalls = usages.Sum(u => u.TotalCalls);
            // Average duration is weighted by calls: 600 seconds over 10 calls and 300 over 20
            // give 900/30 = 30. Disposition and sentiment instead average the daily averages, each
            // day weighted equally. ActionCompletionRate averages daily rates with zero-action
            // days as 0: 0.75 and an empty day give 0.375. ActiveUsers is the busiest day's count,
            // not distinct users across the range. Percentages run from 0 to 100.
            return new TenantDashboardResponse
            {
                TenantCode = tenantCode,
                FromDate = fromDate,
                ToDate = toDate,
                TotalCalls = totalCalls,
                InboundCalls = usages.Sum(u => u.InboundCalls),
                OutboundCalls = usages.Sum(u => u.OutboundCalls),
                SuccessfulCalls = usages.Sum(u => u.SuccessfulCalls),
                FailedCalls = usages.Sum(u => u.FailedCalls),
                TotalDurationMinutes = usages.Sum(u => u.TotalCallDurationSeconds) / 60,
                AverageCallDurationSeconds = totalCalls > 0
                    ? (double)usages.Sum(u => u.TotalCallDurationSeconds) / totalCalls
                    : 0,
                AverageDispositionScore = usages.Average(u => u.AverageDispositionScore),
                AverageSentimentScore = usages.Average(u => u.AverageSentimentScore),
                DomesticCalls = usages.Sum(u => u.DomesticCalls),
                InternationalCalls = usages.Sum(u => u.InternationalCalls),
                DomesticCallPercent = totalCalls > 0
                    ? (double)usages.Sum(u => u.DomesticCalls) / totalCalls * 100
                    : 0,
                InternationalCallPercent = totalCalls > 0
                    ? (double)usages.Sum(u => u.InternationalCalls) / totalCalls * 100
                    : 0,
                TotalActionsTriggered = usages.Sum(u => u.TotalActionsTriggered),
                ActionsCompleted = usages.Sum(u => u.ActionsCompleted),
                ActionCompletionRate = usages.Average(u => u.TotalActionsTriggered > 0 ? (double)u.ActionsCompleted / u.TotalActionsTriggered : 0),
                ActiveUsers = usages.Max(u => u.ActiveUsers),
                TotalBookmarkEvents = usages.Sum(u => u.TotalBookmarkEvents),
                DailyTrend = usages.Select(u => new DailyDataPoint
                {
                    Date = u.Date,
                    Calls = u.TotalCalls,
                    DispositionScore = u.AverageDispositionScore,
                    SentimentScore = u.AverageSentimentScore,
                    ActionCompletionRate = u.TotalActionsTriggered > 0 ? (double)u.ActionsCompleted / u.TotalActionsTriggered : 0
                }).ToList()
            };
        }

        /// <summary>
        /// Exact match on tenant, user and calendar day; null when that user had no calls that day.
        /// </summary>
        public async Task<DailyUserUsage?> GetUserUsageAsync(
            string tenantCode,
            string userId,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyUserUsages
                .FirstOrDefaultAsync(u => u.TenantCode == tenantCode &&
                                         u.UserId == userId &&
                                         u.Date == date.Date &&
                                         !u.IsDeleted,
                    cancellationToken);
        }

        /// <summary>
        /// Same inclusive whole-day range as the tenant query, narrowed to one user, oldest first.
        /// </summary>
        public async Task<List<DailyUserUsage>> GetUserUsageRangeAsync(
            string tenantCode,
            string userId,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyUserUsages
                .Where(u => u.TenantCode == tenantCode &&
                           u.UserId == userId &&
                           u.Date >= fromDate.Date &&
                           u.Date <= toDate.Date &&
                           !u.IsDeleted)
                .OrderBy(u => u.Date)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// All user rows of one day, highest average disposition score first.
        /// </summary>
        public async Task<List<DailyUserUsage>> GetAllUsersUsageAsync(
            string tenantCode,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyUserUsages
                .Where(u => u.TenantCode == tenantCode &&
                           u.Date == date.Date &&
                           !u.IsDeleted)
                .OrderByDescending(u => u.AverageDispositionScore)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Exact match on tenant, team and calendar day; null when the team had no calls that day.
        /// </summary>
        public async Task<DailyTeamUsage?> GetTeamUsageAsync(
            string tenantCode,
            string teamId,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyTeamUsages
                .FirstOrDefaultAsync(u => u.TenantCode == tenantCode &&
                                         u.TeamId == teamId &&
                                         u.Date == date.Date &&
                                         !u.IsDeleted,
                    cancellationToken);
        }

        /// <summary>
        /// Inclusive whole-day range for one team, oldest first.
        /// </summary>
        public async Task<List<DailyTeamUsage>> GetTeamUsageRangeAsync(
            string tenantCode,
            string teamId,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyTeamUsages
                .Where(u => u.TenantCode == tenantCode &&
                           u.TeamId == teamId &&
                           u.Date >= fromDate.Date &&
                           u.Date <= toDate.Date &&
                           !u.IsDeleted)
                .OrderBy(u => u.Date)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Inclusive whole-day range for one bookmark rule, oldest first; at most one row per day
        /// per rule is produced by the aggregator.
        /// </summary>
        public async Task<List<DailyBookmarkUsage>> GetBookmarkUsageAsync(
            string tenantCode,
            Guid bookmarkRuleId,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyBookmarkUsages
                .Where(u => u.TenantCode == tenantCode &&
                           u.BookmarkRuleId == bookmarkRuleId &&
                           u.Date >= fromDate.Date &&
                           u.Date <= toDate.Date &&
                           !u.IsDeleted)
                .OrderBy(u => u.Date)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Returns every action type's rows for the rule, so a day can appear several times, once
        /// per ActionType.
        /// </summary>
        public async Task<List<DailyBookmarkActionUsage>> GetBookmarkActionUsageAsync(
            string tenantCode,
            Guid bookmarkRuleId,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyBookmarkActionUsages
                .Where(u => u.TenantCode == tenantCode &&
                           u.BookmarkRuleId == bookmarkRuleId &&
                           u.Date >= fromDate.Date &&
                           u.Date <= toDate.Date &&
                           !u.IsDeleted)
                .OrderBy(u => u.Date)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// One row per rule that fired that day, most-triggered rule first.
        /// </summary>
        public async Task<List<DailyBookmarkUsage>> GetAllBookmarkUsageForDateAsync(
            string tenantCode,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().DailyBookmarkUsages
                .Where(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted)
                .OrderByDescending(u => u.TriggerCount)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Unlike the daily queries, the bounds keep their time parts and are both inclusive: a
        /// toDate at midnight excludes sessions that started later that day. Results come newest
        /// first.
        /// </summary>
        public async Task<List<UserActivePeriod>> GetUserSessionsAsync(
            string tenantCode,
            string userId,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().UserActivePeriods
                .Where(s => s.TenantCode == tenantCode &&
                           s.UserId == userId &&
                           s.SessionStart >= fromDate &&
                           s.SessionStart <= toDate &&
                           !s.IsDeleted)
                .OrderByDescending(s => s.SessionStart)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// All currently active sessions of the tenant, in no particular order.
        /// </summary>
        public async Task<List<UserActivePeriod>> GetActiveSessionsAsync(
            string tenantCode,
            CancellationToken cancellationToken = default)
        {
            return await GetDbContext().UserActivePeriods
                .Where(s => s.TenantCode == tenantCode && s.IsActive && !s.IsDeleted)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Backfills aggregations for a date range.
        /// </summary>
        public async Task BackfillAggregationsAsync(
            string tenantCode,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken cancellationToken = default)
        {
            _logger.LogInformation("Starting backfill for {TenantCode} from {FromDate} to {ToDate}", tenantCode, fromDate, toDate);

            // Each day is forced, so existing rows for it are replaced. A toDate earlier than
            // fromDate means the loop body never runs.
            var currentDate = fromDate.Date;
            while (currentDate <= toDate.Date)
            {
                try
                {
                    await RunDailyAggregationAsync(tenantCode, currentDate, forceReaggregation: true, cancellationToken);
                }
                catch (Exception ex)
                {
                    // Every exception is caught per day, cancellation included, so the loop
                    // continues through toDate and a failed day is only logged.
                    _logger.LogError(ex, "Error backfilling {TenantCode} for {Date}", tenantCode, currentDate);
                }

                currentDate = currentDate.AddDays(1);
            }

            _logger.LogInformation("Completed backfill for {TenantCode}", tenantCode);
        }

        /// <summary>
        /// Reports which aggregate tables hold live rows for a day. Status comes only from the
        /// tenant row: Completed when it exists, NotStarted otherwise. The other counts are
        /// reported but do not affect status, so a day with a tenant row and zero user rows still
        /// reads Completed.
        /// </summary>
        public async Task<AggregationJobStatusResponse> GetAggregationStatusAsync(
            string tenantCode,
            DateTime date,
            CancellationToken cancellationToken = default)
        {
            var dbContext = GetDbContext();
            var tenantUsage = await dbContext.DailyTenantUsages
                .FirstOrDefaultAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);

            var userUsageCount = await dbContext.DailyUserUsages
                .CountAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);

            var teamUsageCount = await dbContext.DailyTeamUsages
                .CountAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);

            var bookmarkUsageCount = await dbContext.DailyBookmarkUsages
                .CountAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);

            var bookmarkActionUsageCount = await dbContext.DailyBookmarkActionUsages
                .CountAsync(u => u.TenantCode == tenantCode && u.Date == date.Date && !u.IsDeleted, cancellationToken);

            var status = tenantUsage != null
                ? AggregationJobStatusType.Completed
                : AggregationJobStatusType.NotStarted;

            return new AggregationJobStatusResponse
            {
                TenantCode = tenantCode,
                Date = date.Date,
                Status = status,
                TenantUsageCount = tenantUsage != null ? 1 : 0,
                UserUsageCount = userUsageCount,
                TeamUsageCount = teamUsageCount,
                BookmarkUsageCount = bookmarkUsageCount,
                BookmarkActionUsageCount = bookmarkActionUsageCount
            };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Rows are removed, not flagged: the unique indexes on tenant, key and date count soft-deleted
        /// rows too, so flagged rows would refuse the fresh set. All five tables are saved in one
        /// SaveChangesAsync, so they are removed together. It relies on the entities being tracked
        /// by the same context that GetDbContext returns.
        /// </summary>
        private async Task DeleteExistingAggregationsAsync(string tenantCode, DateTime date, CancellationToken cancellationToken)
        {
            // RunDailyAggregationAsync passes an already normalized date, which the equality
            // filters below depend on.
            var dbContext = GetDbContext();

            var existingUsages = await dbContext.DailyTenantUsages
            .Where(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted)
            .ToListAsync(cancellationToken);

            foreach (var usage in existingUsages)
            {
                // Remove only marks the entity for deletion in the change tracker; nothing reaches
                // the database until the SaveChangesAsync at the end.
                dbContext.Remove(usage);
            }

            var existingUserUsages = await dbContext.DailyUserUsages
                .Where(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var usage in existingUserUsages)
            {
                dbContext.Remove(usage);
            }

            var existingTeamUsages = await dbContext.DailyTeamUsages
                .Where(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var usage in existingTeamUsages)
            {
                dbContext.Remove(usage);
            }

            var existingBookmarkUsages = await dbContext.DailyBookmarkUsages
                .Where(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var usage in existingBookmarkUsages)
            {
                dbContext.Remove(usage);
            }

            var existingBookmarkActionUsages = await dbContext.DailyBookmarkActionUsages
                .Where(u => u.TenantCode == tenantCode && u.Date == date && !u.IsDeleted)
                .ToListAsync(cancellationToken);

            foreach (var usage in existingBookmarkActionUsages)
            {
                dbContext.Remove(usage);
            }

            await dbContext.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// A call counts as successful only when both the answer and end timestamps are set; a call
        /// answered but not yet ended counts as failed.
        /// </summary>
        private static bool IsSuccessfulCall(CallLog call)
        {
            return call.AnsweredAtUtc.HasValue && call.EndedAtUtc.HasValue;
        }

        /// <summary>
        /// Overdue is judged against the current clock, not the aggregated day: when a past day is
        /// aggregated, every action still pending and created over 24 hours before the run counts.
        /// Example: created 30 hours before the run and still pending gives true. An action without
        /// CreatedDate is never overdue.
        /// </summary>
        private static bool IsOverdueAction(BookmarkEventAction action)
        {
            if (action.Status == ActionExecutionStatus.Pending && action.CreatedDate.HasValue)
            {
                return action.CreatedDate.Value < DateTime.UtcNow.AddHours(-24);
            }
            return false;
        }

        private double CalculateAverageDispositionScore(List<CallLog> calls)
        {
            var callsWithOutcome = calls.Where(c => !string.IsNullOrEmpty(c.CallOutcome)).ToList();
            if (!callsWithOutcome.Any()) return 0;

            return 0.5;
        }

        /// <summary>
        /// Averages over insight rows, not over calls: a call with two scored insights counts
        /// twice, and calls without a scored insight contribute nothing. Returns 0 both when there
        /// are no calls and when no scored insight exists.
        /// </summary>
        private async Task<double> CalculateAverageSentimentScoreAsync(List<CallLog> calls, CancellationToken cancellationToken)
        {
            // Returning early also avoids a query with an empty id list.
            if (!calls.Any()) return 0;

            var dbContext = GetDbContext();
            var callIds = calls.Select(c => c.Id).ToList();
            var insights = await dbContext.CallAIInsights
                .Where(i => callIds.Contains(i.CallId) && i.SentimentScore != null && !i.IsDeleted)
                .ToListAsync(cancellationToken);

            if (!insights.Any()) return 0;

            // The null filter in the query guarantees the null-forgiving access here holds.
            return insights.Average(i => (double)i.SentimentScore!);
        }

        /// <summary>
        /// Only actions with both CompletedAt and CreatedDate contribute; the others are skipped,
        /// not counted as zero. The mean in seconds is truncated: spans of 90.7 and 30.2 seconds
        /// average 60.45 and return 60.
        /// </summary>
        private static long CalculateAvgCompletionTime(List<BookmarkEventAction> completedActions)
        {
            if (!completedActions.Any()) return 0;

            var times = completedActions
                .Where(a => a.CompletedAt.HasValue && a.CreatedDate.HasValue)
                .Select(a => (a.CompletedAt!.Value - a.CreatedDate!.Value).TotalSeconds)
                .ToList();

            if (!times.Any()) return 0;
            return (long)times.Average();
        }

        /// <summary>
        /// Uses the same filter as the average and returns the shortest span in whole seconds, or 0
        /// when no action has both timestamps.
        /// </summary>
        private static long CalculateMinCompletionTime(List<BookmarkEventAction> completedActions)
        {
            if (!completedActions.Any()) return 0;

            var times = completedActions
                .Where(a => a.CompletedAt.HasValue && a.CreatedDate.HasValue)
                .Select(a => (a.CompletedAt!.Value - a.CreatedDate!.Value).TotalSeconds)
                .ToList();

            if (!times.Any()) return 0;
            return (long)times.Min();
        }

        /// <summary>
        /// Uses the same filter as the average and returns the longest span in whole seconds, or 0
        /// when no action has both timestamps.
        /// </summary>
        private static long CalculateMaxCompletionTime(List<BookmarkEventAction> completedActions)
        {
            if (!completedActions.Any()) return 0;

            var times = completedActions
                .Where(a => a.CompletedAt.HasValue && a.CreatedDate.HasValue)
                .Select(a => (a.CompletedAt!.Value - a.CreatedDate!.Value).TotalSeconds)
                .ToList();

            if (!times.Any()) return 0;
            return (long)times.Max();
        }

        #endregion
    }
}
