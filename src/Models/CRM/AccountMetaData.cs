using CYVITIX.Service.Datastore.Postgres.Models.Contacts;

namespace CYVITIX.Service.Datastore.Postgres.Models.CRM;

/// <summary>
/// CRM account summary. Every count and amount is nullable, so null means not known, which is
/// different from zero. Amounts use decimal so currency totals avoid binary rounding.
/// </summary>
public class AccountMetaData : ExternalLinkMetaData
{
    /// <summary>
    /// Address information for the account
    /// </summary>
    public AddressInformation? AddressInformation { get; set; }

    /// <summary>
    /// Number of currently open cases associated with this account
    /// </summary>
    public int? OpenCaseCount { get; set; }

    /// <summary>
    /// Number of currently close cases associated with this account
    /// </summary>
    public int? CloseCaseCount { get; set; }

    /// <summary>
    /// Number of currently open opportunities associated with this account
    /// </summary>
    public int? OpenOpportunityCount { get; set; }

    /// <summary>
    /// Number of currently close opportunities associated with this account
    /// </summary>
    public int? CloseOpportunityCount { get; set; }

    /// <summary>
    /// Total amount for all open opportunities associated with this account
    /// </summary>
    public decimal? OpenOpportunityAmount { get; set; }

    /// <summary>
    /// Total amount for all close opportunities associated with this account
    /// </summary>
    public decimal? CloseOpportunityAmount { get; set; }
}
