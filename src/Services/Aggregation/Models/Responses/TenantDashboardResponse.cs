/*
 * Holds dashboard figures for one tenant over a date range, plus a per-day trend list of
 * DailyDataPoint records. Both are records with init-only properties, so their values are fixed
 * once the object initializer finishes.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Responses;

public record TenantDashboardResponse
{
    public required string TenantCode { get; init; }
    /// <summary>
    /// Only TenantCode is required. The dates and numeric metrics fall back to default values when
    /// an initializer leaves them out.
    /// </summary>
    public DateTime FromDate { get; init; }
    public DateTime ToDate { get; init; }
    
    // Call metrics
    public int TotalCalls { get; init; }
    public int InboundCalls { get; init; }
    public int OutboundCalls { get; init; }
    public int SuccessfulCalls { get; init; }
    public int FailedCalls { get; init; }
    public long TotalDurationMinutes { get; init; }
    public double AverageCallDurationSeconds { get; init; }
    
    // Scores
    public double AverageDispositionScore { get; init; }
    public double AverageSentimentScore { get; init; }
    
    // International metrics
    public int DomesticCalls { get; init; }
    public int InternationalCalls { get; init; }
    public double DomesticCallPercent { get; init; }
    public double InternationalCallPercent { get; init; }
    /// <summary>
    /// Record equality compares this dictionary and DailyTrend by reference, so two responses whose
    /// collections have equal contents but are separate instances are not equal.
    /// </summary>
    public Dictionary<string, int> TopInternationalCountries { get; init; }
    
    // Action metrics
    public int TotalActionsTriggered { get; init; }
    public int ActionsCompleted { get; init; }
    public double ActionCompletionRate { get; init; }
    
    // User engagement
    public int ActiveUsers { get; init; }
    public int TotalBookmarkEvents { get; init; }
    
    // Daily trend data
    public List<DailyDataPoint> DailyTrend { get; init; }
}

public record DailyDataPoint
{
    public DateTime Date { get; init; }
    public int Calls { get; init; }
    public double DispositionScore { get; init; }
    public double SentimentScore { get; init; }
    public double ActionCompletionRate { get; init; }
}
