/*
 * Gathers client platform details for audit records from an HTTP request's headers and connection.
 * Each of the three methods reads the same set of headers, logs them at information level and
 * returns a PlatformDetails. They differ only in where the context comes from: the injected
 * accessor's current request, a caller-supplied context, or a WebSocket handshake context. The
 * client IP prefers the X-Forwarded-For header and falls back to the socket's remote address.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Models.AuditLogs;
using CYVITIX.Service.Datastore.Postgres.Services.Cache;

namespace CYVITIX.Service.Datastore.Postgres.Services.AuditLogs;

public class UserPlatformService : IUserPlatformService
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly ILogger _logger;

    public UserPlatformService( IHttpContextAccessor httpContextAccessor, ILogger<UserCacheService> logger  )
    {
        _httpContextAccessor  = httpContextAccessor;
        _logger = logger;
    }

    public PlatformDetails GetPlatformDetails()
    {
        // With no current HttpContext every value below is null, so the result holds only nulls. A
        // present context with a missing header instead yields an empty StringValues, not null.
        var userAgent  = this._httpContextAccessor.HttpContext?.Request.Headers[ "User-Agent" ];
        var browserDetails   = this._httpContextAccessor.HttpContext?.Request.Headers[ "Sec-Ch-Ua" ];
        var osType   = this._httpContextAccessor.HttpContext?.Request.Headers[ "Sec-Ch-Ua-Platform" ];
        // Kept as raw StringValues so the ClientIp choice below can test how many values the
        // header carried.
        var originalIp = this._httpContextAccessor.HttpContext?.Request.Headers[ "X-Forwarded-For" ];
        // This is the address of the immediate peer, which is the proxy rather than the client
        // when the request was forwarded.
        var remoteIp = this._httpContextAccessor.HttpContext?.Connection.RemoteIpAddress?.ToString();
        
        // Request Origin Domain
        var tenantCodeHeader = this._httpContextAccessor.HttpContext?.Request.Headers[ "X-Tenant-Code" ];
        // The tenant code is only written to the log line below; it is not placed in the returned
        // details.
        var origin = _httpContextAccessor.HttpContext?.Request.Headers["Origin"];
    
        _logger.LogInformation($"[PlatformDetails] userAgent {userAgent}, browserDetails {browserDetails}, osType {osType}, forwardIp {originalIp}, clientIp {remoteIp}, origin {origin}, tenantCode {tenantCodeHeader}");
       
        // ClientIp uses the forwarded header when it has at least one value, taking its full text
        // with any comma-separated proxy chain. Repeated header instances are joined with commas
        // by StringValues.ToString. An absent header has a count of 0, so the remote address is
        // used.
        return new PlatformDetails
        {
            BrowserDetails =  browserDetails,
            UserAgent = userAgent,
            OsType = osType,
            RequestOrigin = origin,
            ClientIp = originalIp?.Count > 0 ? originalIp.ToString() : remoteIp
        };

    }
    
    // HttpContext parameter variant (use this from controllers)
    public PlatformDetails GetPlatformDetailsFromContext(HttpContext? httpContext)
    {
        // Uses the same logic as GetPlatformDetails with the context passed in, and a null context
        // gives all-null details.
        var userAgent  = httpContext?.Request.Headers[ "User-Agent" ];
        var browserDetails   = httpContext?.Request.Headers[ "Sec-Ch-Ua" ];
        var osType   = httpContext?.Request.Headers["Sec-Ch-Ua-Platform" ];
        var originalIp = httpContext?.Request.Headers[ "X-Forwarded-For" ];
        var remoteIp = httpContext?.Connection.RemoteIpAddress?.ToString();
        
        // Request Origin Domain
        var tenantCodeHeader = httpContext?.Request.Headers[ "X-Tenant-Code" ];
        var origin = httpContext?.Request.Headers["Origin"];
    
        _logger.LogInformation($"[PlatformDetails] Context userAgent {userAgent}, browserDetails {browserDetails}, osType {osType}, forwardIp {originalIp}, clientIp {remoteIp}, origin {origin}, tenantCode {tenantCodeHeader}");
       
        return new PlatformDetails
        {
            BrowserDetails =  browserDetails,
            UserAgent = userAgent,
            OsType = osType,
            RequestOrigin = origin,
            ClientIp = originalIp?.Count > 0 ? originalIp.ToString() : remoteIp
        };
    }
    
    /// <summary>
    /// Get platform details from WebSocket handshake context
    /// Use this for WebSocket endpoints
    /// </summary>
    public PlatformDetails GetPlatformDetailsFromWs(HttpContext? httpContext)
    {
        // Sec-Ch-Ua-Platform and X-Tenant-Code are not read here, so OsType is left at its default
        // in the result.
        var userAgent  = httpContext?.Request.Headers[ "User-Agent" ];
        var browserDetails   = httpContext?.Request.Headers[ "Sec-Ch-Ua" ];
        var originalIp = httpContext?.Request.Headers[ "X-Forwarded-For" ];
        var remoteIp = httpContext?.Connection.RemoteIpAddress?.ToString();
        
        // Request Origin Domain - captured during WebSocket handshake
        var origin = httpContext?.Request.Headers["Origin"];
    
        _logger.LogInformation($"[PlatformDetails] WS userAgent {userAgent}, browserDetails {browserDetails}, forwardIp {originalIp}, clientIp {remoteIp}, origin {origin}");
       
        return new PlatformDetails
        {
            BrowserDetails = browserDetails,
            UserAgent = userAgent,
            RequestOrigin = origin,
            ClientIp = originalIp?.Count > 0 ? originalIp.ToString() : remoteIp  
        };
    }
}
