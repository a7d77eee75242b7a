namespace CYVITIX.Service.Datastore.Postgres.Models.Party;

/// <summary>
/// Preferences of a party, stored as jsonb.
/// </summary>
public class PartyPreferences
{
}
