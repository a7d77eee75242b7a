/*
 * Builds a flat description of the target of a call from one of several domain objects, and
 * classifies callee types. GetCalleeDetailsFromCalee keeps the original object in Callee and
 * copies ids, name, phone and type from it based on its runtime type. IsAgentToAgentCalleeType
 * then tests the resulting type.
 */
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class CalleeDetails
{
    public string? CalleeId { get; set; }
    public string? RemoteId { get; set; }
    public CalleeType CalleeType { get; set; }
    public object? Callee { get; set; }
    public string? Name { get; set; }
    public string? ContactAccountId { get; set; }
    public string? ContactAccountName { get; set; }
    public string? ContactAccountRemoteId { get; set; }
    public string? PhoneNumber { get; set; }
    public Dictionary<string, string> CustomField { get; set; }

    public static CalleeDetails GetCalleeDetailsFromCalee(object callee)
    {
        var calleeDetails = new CalleeDetails{ Callee = callee};
        // The match is on the runtime type. A null callee, or any type not listed, matches no
        // case, so only Callee is set and CalleeType keeps the enum's default value.
        switch (calleeDetails.Callee)
        {
            case DomainModels.Account account:
                calleeDetails.RemoteId = account?.RemoteId;
                calleeDetails.CalleeId = account?.Id;
                calleeDetails.CalleeType = Constants.CalleeType.Account;
                calleeDetails.Name = account?.Name;
                calleeDetails.PhoneNumber = account?.Phone;
                break;
            case DomainModels.Contact contact:
                calleeDetails.RemoteId = contact?.RemoteId;
                calleeDetails.CalleeId = contact?.Id;
                // The names are joined with a space even when one is null: a contact with only
                // LastName "Lee" gives " Lee", and one with neither name gives a single space.
                calleeDetails.Name = contact?.FirstName + " " + contact?.LastName;
                calleeDetails.ContactAccountId = contact?.AccountId;
                calleeDetails.ContactAccountName = contact?.AccountName;
                calleeDetails.ContactAccountRemoteId = contact?.Account?.RemoteId;
                calleeDetails.PhoneNumber = contact?.Phone;
                // The contact's own ContactType sets the callee type, and any value outside the
                // five listed maps to Unknown.
                calleeDetails.CalleeType = contact.ContactType switch
                {
                    ContactType.Contact => Constants.CalleeType.Contact,
                    ContactType.Lead => Constants.CalleeType.Lead,
                    ContactType.Account => Constants.CalleeType.Account,
                    ContactType.Agent => Constants.CalleeType.Agent,
                    ContactType.Opportunity => Constants.CalleeType.Opportunity,
                    _ => Constants.CalleeType.Unknown
                };
                break;
            case DomainModels.User user:
                // For a user, the remote id comes from the user id of the authentication provider,
                // and no phone number is copied.
                calleeDetails.RemoteId = user?.AuthInfo?.ProviderUserId;
                calleeDetails.CalleeId = user?.Id;
                calleeDetails.CalleeType = Constants.CalleeType.User;
                calleeDetails.Name = user?.FirstName + " " + user?.LastName;
                break;
            // A team gets only an id, a type and a name, and a null name becomes an empty string.
            case DomainModels.Team team:
                calleeDetails.CalleeId = team?.Id;
                calleeDetails.CalleeType = Constants.CalleeType.Team;
                calleeDetails.Name = team?.Name ?? string.Empty;
                break;
            case DomainModels.Opportunity opportunity:
                calleeDetails.RemoteId = opportunity?.RemoteId;
                calleeDetails.CalleeId = opportunity?.Id;
                calleeDetails.CalleeType = Constants.CalleeType.Opportunity;
                calleeDetails.Name = opportunity?.Name ?? "";
                break;
        }
        return calleeDetails;
    }

    /// <summary>
    /// Returns true only for User or Team; null or any other type gives false.
    /// </summary>
    public static bool IsAgentToAgentCalleeType(CalleeType? calleeType)
    {
        return calleeType.HasValue && calleeType.Value is CalleeType.User or CalleeType.Team;
    }
}
