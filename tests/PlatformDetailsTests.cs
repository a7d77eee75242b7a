using System.Net;
using CYVITIX.Service.Datastore.Postgres.Services.AuditLogs;
using Microsoft.AspNetCore.Http;

namespace Datastore.Tests;

/// <summary>
/// Exercises IUserPlatformService's three ways of reading client details from an HTTP request. Each
/// test gets its own TestHost, because xUnit builds a new class instance per test and Dispose drops
/// that host's database. No schema is created, since only headers and the connection address are
/// read. GetPlatformDetails reads the request held by IHttpContextAccessor.
/// GetPlatformDetailsFromContext and GetPlatformDetailsFromWs read a context passed in directly.
/// </summary>
public class PlatformDetailsTests : IDisposable
{
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    private static HttpContext Request(bool forwarded)
    {
        var context = new DefaultHttpContext();
        context.Connection.RemoteIpAddress = IPAddress.Parse("10.0.0.9");
        context.Request.Headers["User-Agent"] = "Mozilla/5.0";
        context.Request.Headers["Sec-Ch-Ua"] = "\"Chromium\";v=\"120\"";
        context.Request.Headers["Sec-Ch-Ua-Platform"] = "\"Windows\"";
        context.Request.Headers["Origin"] = "https://app.example.com";
        context.Request.Headers["X-Tenant-Code"] = "t-platform";
        if (forwarded) context.Request.Headers["X-Forwarded-For"] = "203.0.113.5, 10.0.0.1";
        return context;
    }

    [Fact]
    public async Task GetPlatformDetails_ReadsTheCurrentRequest()
    {
        await using var scope = _host.Scope();
        // The accessor and the service come from the same scope, so assigning accessor.HttpContext
        // changes what the service reads on its next call.
        var accessor = _host.Get<IHttpContextAccessor>(scope);
        var service = _host.Get<IUserPlatformService>(scope);

        accessor.HttpContext = Request(forwarded: true);
        var details = service.GetPlatformDetails();

        Assert.Equal("Mozilla/5.0", details.UserAgent);
        Assert.Equal("\"Chromium\";v=\"120\"", details.BrowserDetails);
        Assert.Equal("\"Windows\"", details.OsType);
        Assert.Equal("https://app.example.com", details.RequestOrigin);
        // The whole X-Forwarded-For value, both addresses included, is expected as ClientIp; it is
        // not cut down to the first address.
        Assert.Equal("203.0.113.5, 10.0.0.1", details.ClientIp);

        accessor.HttpContext = Request(forwarded: false);
        // Without X-Forwarded-For the connection's remote address is used.
        Assert.Equal("10.0.0.9", service.GetPlatformDetails().ClientIp);

        // With no current request the service is expected to return details whose fields are null
        // rather than throw.
        accessor.HttpContext = null;
        var none = service.GetPlatformDetails();
        Assert.Null(none.UserAgent);
        Assert.Null(none.ClientIp);
    }

    [Fact]
    public async Task GetPlatformDetailsFromContextAndWs_FallBackToTheRemoteAddress()
    {
        await using var scope = _host.Scope();
        var service = _host.Get<IUserPlatformService>(scope);

        var fromContext = service.GetPlatformDetailsFromContext(Request(forwarded: false));
        Assert.Equal("10.0.0.9", fromContext.ClientIp);
        Assert.Equal("\"Windows\"", fromContext.OsType);
        Assert.Equal("203.0.113.5, 10.0.0.1", service.GetPlatformDetailsFromContext(Request(forwarded: true)).ClientIp);

        var fromWs = service.GetPlatformDetailsFromWs(Request(forwarded: false));
        Assert.Equal("10.0.0.9", fromWs.ClientIp);
        Assert.Equal("Mozilla/5.0", fromWs.UserAgent);
        Assert.Equal("https://app.example.com", fromWs.RequestOrigin);
        // The WebSocket variant leaves OsType null even though Sec-Ch-Ua-Platform is set.
        Assert.Null(fromWs.OsType);
        Assert.Equal("203.0.113.5, 10.0.0.1", service.GetPlatformDetailsFromWs(Request(forwarded: true)).ClientIp);
    }
}
