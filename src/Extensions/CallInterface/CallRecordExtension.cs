/*
 * Resolves the party a call record points at from its CalleeType and CalleeId, as a user, team,
 * contact, account or opportunity, or returns just the contact or account id. The two fetch-by-id
 * methods call the context's FindAsync directly. GetContact and GetAccount use an already loaded
 * Callee first and otherwise query repositories limited to non-deleted rows of the record's
 * tenant. A CalleeType whose name equals ContactType.Unknown or ContactType.Lead counts as a
 * contact throughout.
 */
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;
public static class CallRecordExtension
{
    /// <summary>
    /// Type names are compared as strings, so any CalleeType value spelled like the member name
    /// matches; the result is the found entity as object, or null when no branch matches or
    /// FindAsync finds nothing.
    /// </summary>
    public static async Task<object> GetCaleeEntityAsync(this CallRecord callRecord,CyvitixDbContext context)
    {
        if(callRecord.CalleeType.ToString() == CalleeType.User.ToString())
        {
            return await context.Users.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if(callRecord.CalleeType.ToString() == CalleeType.Team.ToString())
        {
            return await context.Teams.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if (callRecord.CalleeType.ToString() == CalleeType.Contact.ToString() || callRecord.CalleeType.ToString() == ContactType.Unknown.ToString() || callRecord.CalleeType.ToString() == ContactType.Lead.ToString())
        {
            return await context.Contacts.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if(callRecord.CalleeType.ToString() == CalleeType.Account.ToString())
        {
            return await context.Accounts.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if(callRecord.CalleeType.ToString() == CalleeType.Opportunity.ToString())
        {
            return await context.Opportunities.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        return null;
    }

    /// <summary>
    /// Uses the same branching as GetCaleeEntityAsync, takes the context from the repository and
    /// passes the result to CalleeDetails.GetCalleeDetailsFromCalee.
    /// </summary>
    public static async Task<CalleeDetails> GetCalleeDetails(this CallRecord callRecord, IEntityRepository<CallRecord> callRecordDb)
    {
        var context = callRecordDb.GetContext();
        // Starts as a plain object, so a CalleeType outside every branch passes that object, not
        // null, to GetCalleeDetailsFromCalee; a FindAsync miss passes null.
        object callee = new object();
        if (callRecord.CalleeType == CalleeType.User)
        {
            callee = await context.Users.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if (callRecord.CalleeType == CalleeType.Team)
        {
            callee = await context.Teams.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if (callRecord.CalleeType == CalleeType.Contact || callRecord.CalleeType.ToString() == ContactType.Unknown.ToString() || callRecord.CalleeType.ToString() == ContactType.Lead.ToString())
        {
            callee = await context.Contacts.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if (callRecord.CalleeType == CalleeType.Account)
        {
            callee = await context.Accounts.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        else if (callRecord.CalleeType == CalleeType.Opportunity)
        {
            callee = await context.Opportunities.FindAsync(callRecord.CalleeId).ConfigureAwait(false);
        }
        return CalleeDetails.GetCalleeDetailsFromCalee(callee);
    }

    /// <summary>
    /// Returns the loaded Callee cast to Contact when present, otherwise looks the contact up by
    /// CalleeId; a null record, a non-contact type or an empty CalleeId gives null.
    /// </summary>
    public static async Task<Contact> GetContact(this CallRecord callRecord, IEntityRepository<Contact> contactRepo)
    {
        if (callRecord == null)
            return null;

        if (callRecord.CalleeType == CalleeType.Contact || callRecord.CalleeType.ToString() == ContactType.Unknown.ToString() || callRecord.CalleeType.ToString() == ContactType.Lead.ToString())
        {
            // The as cast yields null when the loaded Callee is not a Contact, and the query below
            // is then not tried.
            if (callRecord.Callee != null)
                return callRecord.Callee as Contact;
            else if (!string.IsNullOrEmpty(callRecord.CalleeId))
            {
                // Unlike FindAsync, this lookup skips soft-deleted contacts and contacts of
                // another tenant.
                return await contactRepo.GetFirstOrDefaultAsync(c=>c.Id == callRecord.CalleeId && c.IsDeleted == false && c.TenantCode == callRecord.TenantCode).ConfigureAwait(false);
            }
        }
        return null;
    }

    /// <summary>
    /// Finds an account directly for Account callees, or through the contact's Account for
    /// contact-like callees.
    /// </summary>
    public static async Task<Account> GetAccount(this CallRecord callRecord, IEntityRepository<Account> accountRepo,IEntityRepository<Contact> contactRepo)
    {
        if (callRecord == null)
            return null;
        if (callRecord.CalleeType == CalleeType.Account)
        {
            if (callRecord.Callee != null)
                return callRecord.Callee as Account;
            else if (!string.IsNullOrEmpty(callRecord.CalleeId))
            {
                return await accountRepo.GetFirstOrDefaultAsync((c) => c.Id == callRecord.CalleeId && c.IsDeleted == false && c.TenantCode == callRecord.TenantCode).ConfigureAwait(false);
            }
        }
        else if (callRecord.CalleeType == CalleeType.Contact || callRecord.CalleeType.ToString() == ContactType.Unknown.ToString() || callRecord.CalleeType.ToString() == ContactType.Lead.ToString())
        {
            Contact contact = null;
            if (callRecord.Callee != null)
                contact = callRecord.Callee as Contact;
            else if (!string.IsNullOrEmpty(callRecord.CalleeId))
            {
                // The c => c.Account argument is passed so that the returned contact's Account can
                // be read below.
                contact = await contactRepo.GetFirstOrDefaultAsync((c) => c.Id == callRecord.CalleeId && c.TenantCode == callRecord.TenantCode && c.IsDeleted == false, default, c => c.Account).ConfigureAwait(false);
            }
            // For a contact taken from the loaded Callee, this is whatever Account that object
            // already holds.
            if (contact != null)
                return contact.Account;
        }

        return null;
    }

    /// <summary>
    /// Reads the id without a database call and returns null unless the record is contact-like.
    /// </summary>
    public static string GetContactId(this CallRecord callRecord)
    {
        if (callRecord != null &&
             (callRecord.CalleeType == CalleeType.Contact || callRecord.CalleeType.ToString() == ContactType.Unknown.ToString() || callRecord.CalleeType.ToString() == ContactType.Lead.ToString()))
        {
            return callRecord.CalleeId;
        }
        return null;
    }

    /// <summary>
    /// Only Account callees yield an id here, so a contact callee gives null even though GetAccount
    /// reaches an account through it.
    /// </summary>
    public static string GetAccountId(this CallRecord callRecord)
    {
        if(callRecord != null &&
            callRecord.CalleeType == CalleeType.Account)
        {
            return callRecord.CalleeId;
        }
        return null;
    }
}
