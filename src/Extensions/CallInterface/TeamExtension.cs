/*
 * Checks by exact string equality whether a team owns a phone number; a null team or phone list
 * gives false.
 */
using System.Linq;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;
public static class TeamExtension
{
    public static bool HasPhoneNumber(this Team team, string phoneNumber)
    {
        return team?.PhoneNumbers?.Any(x => x.PhoneNumber == phoneNumber) ?? false;
    }
}
