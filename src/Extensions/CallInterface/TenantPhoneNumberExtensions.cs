using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Mappers;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;
using CYVITIX.Service.Datastore.Postgres.Repositories;
namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;
public static class TenantPhoneNumberExtensions
{
    /// <summary>
    /// TenantSettings is matched by a literal name, not by a PhoneNumberUsageType member. Other
    /// usage types return null.
    /// </summary>
    public static async Task<object> GetCaleeEntityAsync(this TenantPhoneNumber phoneNumberRecord, CyvitixDbContext context)
    {
        if (phoneNumberRecord.UsedByType.ToString() == PhoneNumberUsageType.User.ToString())
        {
            return await context.Users.FindAsync(phoneNumberRecord.UsedById).ConfigureAwait(false);
        }
        else if (phoneNumberRecord.UsedByType.ToString() == PhoneNumberUsageType.Team.ToString())
        {
            return await context.Teams.FindAsync(phoneNumberRecord.UsedById).ConfigureAwait(false);
        }
        else if (phoneNumberRecord.UsedByType.ToString() == "TenantSettings")
        {
            return await context.TenantSettings.FindAsync(phoneNumberRecord.UsedById).ConfigureAwait(false);
        }
        else if (phoneNumberRecord.UsedByType.ToString() == PhoneNumberUsageType.Campaign.ToString())
        {
            return await context.Campaigns.FindAsync(phoneNumberRecord.UsedById).ConfigureAwait(false);
        }
        return null;
    }

    /// <summary>
    /// Gets the default outbound/general phone number (PhoneType.Phone) for a user, team, or tenant setting ID.
    /// </summary>
    /// <param name="usedById">The UsedById value.</param>
    /// <param name="phoneRepo">The TenantPhoneNumber repository.</param>
    /// <returns>The default TenantPhoneNumber entity, or null.</returns>
    public static async Task<TenantPhoneNumber> GetDefaultPhoneNumber(string usedById, IEntityRepository<TenantPhoneNumber> phoneRepo)
    {
        // GetAllPhoneNumbersByUsedBy always returns a list, so the null branch below never runs.
        var phones = await GetAllPhoneNumbersByUsedBy(usedById, phoneRepo).ConfigureAwait(false);
        if(phones != null)
            return phones.FirstOrDefault(p => p.PhoneType == PhoneType.Phone);
        else
            return null;
    }

    /// <summary>
    /// Gets all phone numbers associated with a given UsedById.
    /// </summary>
    public static async Task<List<TenantPhoneNumber>> GetAllPhoneNumbersByUsedBy(string usedById, IEntityRepository<TenantPhoneNumber> phoneRepo)
    {
        // Filters only on UsedById, with no tenant or usage-type filter, so equal IDs across types
        // would all match.
        var phones = await phoneRepo.GetAsync(p => p.UsedById == usedById).ConfigureAwait(false);
        return phones.ToList();
    }

    /// <summary>
    /// Validates a phone number against an in-memory collection (bulk pre-fetched) for allocation type and usage, and if valid, returns its usage description.
    /// </summary>
    /// <typeparam name="T">The entity type implementing IEntity (e.g. User, Team, TenantSettingsEntity).</typeparam>
    /// <param name="tenantPhoneNumbers">In-memory collection of tenant phone numbers.</param>
    /// <param name="entity">The entity with which the phone number will be associated.</param>
    /// <param name="phoneNumber">The phone number to validate.</param>
    /// <param name="usedByType">The expected UsedByType of the phone number.</param>
    /// <returns>A tuple where IsValid is true if valid, and Usage contains the PhoneNumberUsage mapped model if valid.</returns>
    public static (bool IsValid, PhoneNumberUsage Usage) ValidatePhoneNumber<T>(
        this IEnumerable<TenantPhoneNumber> tenantPhoneNumbers,
        T entity,
        string phoneNumber,
        PhoneNumberUsageType usedByType)
        where T : Entity, IEntity
    {
        // Only the first exact match is checked. A number missing from the in-memory set is
        // invalid.
        var phoneNumberRecord = tenantPhoneNumbers.FirstOrDefault(pn => pn.PhoneNumber == phoneNumber);

        if (phoneNumberRecord == null)
            return (false, null);

        // Numbers allocated as RC can only go to users. The allocation type is compared in its
        // stored string form.
        if (phoneNumberRecord.AllocationType == PhoneNumberAllocationType.RC.ToStorageString() && usedByType != PhoneNumberUsageType.User)
            return (false, null);

        // A number already in use is valid only if it is held by this same usage type and this
        // same entity. A number that is free passes both checks.
        if (phoneNumberRecord.IsUsed == true && phoneNumberRecord.UsedByType != usedByType)
            return (false, null);

        if (phoneNumberRecord.IsUsed == true && phoneNumberRecord.UsedById != entity.Id)
            return (false, null);

        return (true, phoneNumberRecord.ToModel());
    }
}
