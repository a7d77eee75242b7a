/*
 * Picks a user's first phone number of the Phone, Mobile or External type from the loaded
 * PhoneNumbers. A null user or collection gives null, and when a type has several numbers, the
 * collection's order decides which is returned.
 */
using System.Linq;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;
public static class UserExtension
{
    public static TenantPhoneNumber GetPhoneNumber(this User user)
    {
        return user?.PhoneNumbers?.FirstOrDefault(pn => pn.PhoneType == PhoneType.Phone);
    }
    public static TenantPhoneNumber GetMobilrNumber(this User user)
    {
        return user?.PhoneNumbers?.FirstOrDefault(pn => pn.PhoneType == PhoneType.Mobile);
    }

    public static TenantPhoneNumber GetExternalNumber(this User user)
    {
        return user?.PhoneNumbers?.FirstOrDefault(pn => pn.PhoneType == PhoneType.External);
    }
}
