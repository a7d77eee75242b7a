using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Requests;
using CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;

namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation;

/// <summary>
/// Interface for aggregation and analytics service operations.
/// </summary>
public interface IAggregationService
{
    #region Daily Aggregation Jobs
    
    /// <summary>
    /// Runs daily aggregation for all entities for a specific date.
    /// </summary>
    Task RunDailyAggregationAsync(string tenantCode, DateTime date, bool forceReaggregation = false, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aggregates daily tenant usage for a specific date.
    /// </summary>
    Task<DailyTenantUsage> AggregateTenantUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aggregates daily user usage for all users in a tenant for a specific date.
    /// </summary>
    Task<List<DailyUserUsage>> AggregateUserUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aggregates daily team usage for all teams in a tenant for a specific date.
    /// </summary>
    Task<List<DailyTeamUsage>> AggregateTeamUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aggregates daily bookmark usage for all bookmarks in a tenant for a specific date.
    /// </summary>
    Task<List<DailyBookmarkUsage>> AggregateBookmarkUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Aggregates daily bookmark action usage (specific user rules) for a specific date.
    /// </summary>
    Task<List<DailyBookmarkActionUsage>> AggregateBookmarkActionUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    #endregion

    #region Session Management
    
    /// <summary>
    /// Starts a new user session (login).
    /// </summary>
    Task<UserActivePeriod> StartSessionAsync(StartSessionRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Ends a user session (logout or timeout).
    /// </summary>
    Task<UserActivePeriod> EndSessionAsync(Guid sessionId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Updates session activity (heartbeat).
    /// </summary>
    Task UpdateActivityAsync(Guid sessionId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets the active session for a user in the current tenant.
    /// </summary>
    Task<UserActivePeriod?> GetActiveSessionAsync(string tenantCode, string userId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Closes stale sessions (users who didn't log out properly).
    /// </summary>
    Task<int> CloseStaleSessionsAsync(TimeSpan inactivityThreshold, CancellationToken cancellationToken = default);
    
    #endregion

    #region Analytics Queries
    
    /// <summary>
    /// Gets tenant usage summary for a specific date.
    /// </summary>
    Task<DailyTenantUsage?> GetTenantUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets tenant usage summary for a date range.
    /// </summary>
    Task<List<DailyTenantUsage>> GetTenantUsageRangeAsync(string tenantCode, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets tenant dashboard with aggregated metrics.
    /// </summary>
    Task<TenantDashboardResponse> GetTenantDashboardAsync(string tenantCode, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets user usage summary for a specific date.
    /// </summary>
    Task<DailyUserUsage?> GetUserUsageAsync(string tenantCode, string userId, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets user usage history for a date range.
    /// </summary>
    Task<List<DailyUserUsage>> GetUserUsageRangeAsync(string tenantCode, string userId, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets all users' usage for a specific date.
    /// </summary>
    Task<List<DailyUserUsage>> GetAllUsersUsageAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets team usage summary for a specific date.
    /// </summary>
    Task<DailyTeamUsage?> GetTeamUsageAsync(string tenantCode, string teamId, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets team usage history for a date range.
    /// </summary>
    Task<List<DailyTeamUsage>> GetTeamUsageRangeAsync(string tenantCode, string teamId, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets bookmark rule usage summary for a date range.
    /// </summary>
    Task<List<DailyBookmarkUsage>> GetBookmarkUsageAsync(string tenantCode, Guid bookmarkRuleId, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets detailed bookmark action usage for a specific rule.
    /// </summary>
    Task<List<DailyBookmarkActionUsage>> GetBookmarkActionUsageAsync(string tenantCode, Guid bookmarkRuleId, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets all bookmark rules usage for a specific date.
    /// </summary>
    Task<List<DailyBookmarkUsage>> GetAllBookmarkUsageForDateAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets user sessions for a date range.
    /// </summary>
    Task<List<UserActivePeriod>> GetUserSessionsAsync(string tenantCode, string userId, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets all active sessions (users currently online).
    /// </summary>
    Task<List<UserActivePeriod>> GetActiveSessionsAsync(string tenantCode, CancellationToken cancellationToken = default);
    
    #endregion
    
    #region Utility Methods
    
    /// <summary>
    /// Backfills aggregation data for a date range.
    /// </summary>
    Task BackfillAggregationsAsync(string tenantCode, DateTime fromDate, DateTime toDate, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Gets aggregation job status for a specific date.
    /// </summary>
    Task<AggregationJobStatusResponse> GetAggregationStatusAsync(string tenantCode, DateTime date, CancellationToken cancellationToken = default);
    
    #endregion
}
