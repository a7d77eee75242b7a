namespace CYVITIX.Service.Datastore.Postgres.Models.Tenant;

/// <summary>
/// A tenant phone number and who uses it, as handed out after a number is validated.
/// </summary>
public class PhoneNumberUsage
{
    public string PhoneNumber { get; set; }
    public string AllocationType { get; set; }
    public bool IsUsed { get; set; }
    public string UsedById { get; set; }
    public string UsedByType { get; set; }
}
