namespace CYVITIX.Service.Datastore.Postgres.Models.Client;

/// <summary>
/// Purchased count of one countable feature; a null Count means the count is not known.
/// </summary>
public class LicenseCount
{
    public string Name { get; set; }
    public int? Count { get; set; }
}
