/*
 * Declares three ways to get PlatformDetails: with no argument, or from a supplied HttpContext by
 * either of two methods.
 */
using Microsoft.AspNetCore.Http;
using CYVITIX.Service.Datastore.Postgres.Models.AuditLogs;

namespace CYVITIX.Service.Datastore.Postgres.Services.AuditLogs;

public interface IUserPlatformService
{
    PlatformDetails GetPlatformDetails();

    PlatformDetails GetPlatformDetailsFromContext(HttpContext httpContext);

    PlatformDetails GetPlatformDetailsFromWs(HttpContext httpContext);
}
