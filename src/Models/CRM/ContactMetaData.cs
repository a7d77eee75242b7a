using CYVITIX.Service.Datastore.Postgres.Models.Contacts;

namespace CYVITIX.Service.Datastore.Postgres.Models.CRM;

/// <summary>
/// CRM contact summary; it inherits owner and custom fields.
/// </summary>
public class ContactMetaData : ExternalLinkMetaData
{
    /// <summary>
    /// Address information for the contact
    /// </summary>
    public AddressInformation? AddressInformation { get; set; }
}
