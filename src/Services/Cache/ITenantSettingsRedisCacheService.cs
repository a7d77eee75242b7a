/*
 * Declares a contract to get, set and remove cached TenantSettings. The set call takes only the
 * settings object, with no separate tenant code.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface ITenantSettingsRedisCacheService
{
    Task<TenantSettings> GetTenantSettingsByCode(string tenantCode);
    Task<bool> SetTenantSettingsAsync(TenantSettings tenantSettings);
    Task<bool> RemoveTenantSettings(string tenantCode);
}
