/*
 * Declares a cache of License objects per tenant, with get and remove addressed by tenant code and
 * LicenseType.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache
{
    public interface ILicenseCacheService
    {
        Task<License?> GetLicenseFromCache(string tenantCode, LicenseType licenseType);
        /// <summary>
        /// Unlike get and remove, no LicenseType is passed here.
        /// </summary>
        Task<bool> SetLicenseInCache(string tenantCode, License license);
        Task<bool> RemoveLicenseFromCache(string tenantCode, LicenseType licenseType);
    }
}
