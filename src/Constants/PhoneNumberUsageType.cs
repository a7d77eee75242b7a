/*
 * Kinds of entity a phone number can be assigned to, from team to campaign.
 */
using System.Collections.Generic;

namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    public enum PhoneNumberUsageType
    {
        Team,
        User,
        Ivr,
        Queue,
        RingGroup,
        Org,
        Campaign,
    }
}
