namespace CYVITIX.Service.Base.Services.Redis;

/// <summary>
/// Builds Redis keys in the shapes CategoryCache uses: "TenantCode.TypeName:Id" per entity and
/// "TypeName:TenantCode" for one entry per tenant and type, so both caches find each other's entries.
/// </summary>
public static class RedisHelper
{
    public static string BuildKey(string tenantCode, string type, string id) => $"{tenantCode}.{type}:{id}";

    public static string BuildKey(string tenantCode, string type) => $"{type}:{tenantCode}";
}
