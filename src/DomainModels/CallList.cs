/*
 * Holds a named call list with its creator, the contact and user ids it covers, and the filter
 * criteria used to build it.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.CallList;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class CallList : Entity
{
    public string RemoteId { get; set; } = String.Empty;
    public string Name { get; set; } = String.Empty;
    public bool? IsActive { get; set; } = true;
    public string CreatorId  { get; set; } = String.Empty;
    public string CreatorName { get; set; } = String.Empty;
    /// <summary>
    /// Starts all three lists empty, so NoOfContacts is 0 and adds work on a new list.
    /// </summary>
    public CallList()
    {
        ContactIds = new List<string>();
        UserIds = new List<string>();
        Filters = new List<FilterCriteria>();
    }
    public List<string> ContactIds { get; set; }
    public List<string> UserIds { get; set; }
    public List<FilterCriteria> Filters { get; set; }
    /// <summary>
    /// Counts ContactIds, and reports 0 if the list has been set to null.
    /// </summary>
    public long NoOfContacts => ContactIds is null ? 0 : ContactIds.Count;
}
