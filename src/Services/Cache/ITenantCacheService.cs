/*
 * Declares cache get, set and remove for a tenant's TenantSettings; the setter takes no separate
 * tenant code.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface ITenantCacheService
{
    Task<TenantSettings?> GetTenantSetting(string tenantCode);
    Task<bool> SetTenantSettingAsync(TenantSettings tenantSettings);
    Task<bool> RemoveTenantSetting(string tenantCode);
}
