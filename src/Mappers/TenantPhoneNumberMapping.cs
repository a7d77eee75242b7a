/*
 * Maps a stored tenant phone number to its usage view. It copies the allocation and ownership
 * fields, treats a null IsUsed as false and converts UsedByType to its string form.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;
namespace CYVITIX.Service.Datastore.Postgres.Mappers
{
    public static class TenantPhoneNumberMapping
    {
        public static PhoneNumberUsage ToModel(this TenantPhoneNumber tenantPhoneNumber)
        {
            return new PhoneNumberUsage()
            {
                AllocationType = tenantPhoneNumber.AllocationType,
                IsUsed = tenantPhoneNumber.IsUsed ?? false,
                PhoneNumber = tenantPhoneNumber.PhoneNumber,
                UsedById = tenantPhoneNumber.UsedById,
                UsedByType = tenantPhoneNumber.UsedByType.ToString(),
            };
        }

    }
}
