namespace CYVITIX.Service.Datastore.Postgres.Models.CRM;

/// <summary>
/// Base for CRM link metadata. Both members may be null when the CRM supplies nothing.
/// </summary>
public class ExternalLinkMetaData
{
    /// <summary>
    /// Owner ID of this account
    /// </summary>
    public string? OwnerId { get; set; }

    /// <summary>
    /// Custom Field of this account
    /// </summary>
    public Dictionary<string, string>? CustomField { get; set; }
}
