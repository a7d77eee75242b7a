namespace CYVITIX.Service.Datastore.Postgres.Models.Party;

/// <summary>
/// A briefing about a party, stored in a jsonb list.
/// </summary>
public class PartyBriefing
{
}
