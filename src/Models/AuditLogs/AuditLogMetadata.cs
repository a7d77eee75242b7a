/*
 * Audit-log metadata classes that take the five nullable client request fields from
 * PlatformDetails by inheritance, and each subclass adds its own fields on top of them.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.AuditLogs;

/// <summary>
/// Represents metadata for platform backend actions.
/// </summary>
public class PlatformActionMetadata : PlatformDetails
{
    public string ActionKey { get; set; } = string.Empty;
    public string RouteTemplate { get; set; } = string.Empty;
    public string? ResourceId { get; set; }
    /// <summary>
    /// StatusCode and DurationMs default to zero, so an unset value looks the same as a real zero.
    /// </summary>
    public int StatusCode { get; set; }
    public long DurationMs { get; set; }
    public string? CorrelationToken { get; set; }
    public string? ClientId { get; set; }
}

public class StatusUpdateMetadata: PlatformDetails
{
    public string? EventId { get; set; }
    public string? EventName { get; set; }
    public string? EventDetails { get; set; }
}

public class PlatformDetails
{
    public string? UserAgent { get; set; }
    public string? BrowserDetails { get; set; }
    public string? OsType { get; set; }
    public string? ClientIp { get; set; }
    public string? RequestOrigin { get; set; }
}
