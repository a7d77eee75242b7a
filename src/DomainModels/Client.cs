/*
 * Tenant account entity holding name, application address, client type, CRM, telephony and licence
 * details, email provider, identity-provider link and access status.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Client;
using CYVITIX.Service.Datastore.Postgres.Models.Management;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A tenant's account record: application address, CRM, telephony and licence details, and access status.
/// </summary>
public class Client : Entity
{
    public string Name { get; set; }
    public string ApplicationUrl { get; set; }
    public Enums.ClientType ClientType { get; set; }
    /// <summary>
    /// CRMDetails holds the CRM's own RemoteId for this client.
    /// </summary>
    public CRMInfo CRMDetails { get; set; }
    public VoipInfo VoipDetails { get; set; }
    public SipInfo SipInfo { get; set; }
    public LicenseInfo LicenseInfo { get; set; }
    public ProductLicenseInfo ProductLicenses { get; set; }
    public Enums.EmailProvider EmailProvider { get; set; }

    public string ZitadelOrganizationId { get; set; }
    /// <summary>
    /// Nullable, unlike AccessStatus, so it can be left unset.
    /// </summary>
    public Enums.ZitadelSyncStatus? ZitadelSyncStatus { get; set; }

    public Enums.ClientAccessStatus AccessStatus { get; set; }
    /// <summary>
    /// Who deactivated the client and why are free-text strings, not links to user rows.
    /// </summary>
    public string DeactivatedBy { get; set; }
    public string DeactivationReason { get; set; }
}
