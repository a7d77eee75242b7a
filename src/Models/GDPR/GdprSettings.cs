namespace CYVITIX.Service.Datastore.Postgres.Models.GDPR;

/// <summary>
/// GDPR consent settings of a contact, stored as jsonb.
/// </summary>
public class GdprSettings
{
}
