namespace CYVITIX.Service.Datastore.Postgres.Models.CallList;

/// <summary>
/// One filter of a call list, stored in a jsonb list.
/// </summary>
public class FilterCriteria
{
}
