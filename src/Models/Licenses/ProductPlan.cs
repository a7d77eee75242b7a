namespace CYVITIX.Service.Datastore.Postgres.Models.Licenses;

/// <summary>
/// A product plan of a license, keyed by name in a jsonb map.
/// </summary>
public class ProductPlan
{
}
