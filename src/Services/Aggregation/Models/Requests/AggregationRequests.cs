using System;

namespace CYVITIX.Service.Datastore.Postgres.Services.Aggregation.Models.Requests;

/// <summary>
/// Request to run aggregation for a specific date
/// </summary>
public record RunAggregationRequest
{
    /// <summary>
    /// Tenant code to run aggregation for
    /// </summary>
    public required string TenantCode { get; init; }

    /// <summary>
    /// Date to aggregate (in tenant's timezone)
    /// </summary>
    public required DateTime Date { get; init; }

    /// <summary>
    /// Whether to force re-aggregation even if already done
    /// </summary>
    public bool ForceReaggregation { get; init; }
}

/// <summary>
/// Request to start an auto-close session for a user device
/// </summary>
public record StartSessionRequest
{
    /// <summary>
    /// Tenant code
    /// </summary>
    public required string TenantCode { get; init; }

    /// <summary>
    /// User ID for session tracking
    /// </summary>
    public required string UserId { get; init; }

    /// <summary>
    /// Device type (Mobile, Tablet, Desktop)
    /// </summary>
    public string? DeviceType { get; init; }

    /// <summary>
    /// Client type (Web, Android, iOS)
    /// </summary>
    public string? ClientType { get; init; }

    /// <summary>
    /// User's IP address for activity tracking
    /// </summary>
    public string? IpAddress { get; init; }

    /// <summary>
    /// User agent string from the request
    /// </summary>
    public string? UserAgent { get; init; }
}
