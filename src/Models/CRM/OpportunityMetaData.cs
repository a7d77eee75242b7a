namespace CYVITIX.Service.Datastore.Postgres.Models.CRM;

/// <summary>
/// Opportunity fields stored as external-link metadata; every field is optional, so callers must
/// handle null for any of them.
/// </summary>
public class OpportunityMetaData: ExternalLinkMetaData
{
    public string? Name { get; set; }           // Opportunity Name
    public string? Description { get; set; }     // Opportunity Description
    public string? CampaignId { get; set; }      // Link to Campaign
    public string? ContactId { get; set; }       // Link to Contact
    public string? AccountId { get; set; }       // Associated Account
    public DateTime? CloseDate { get; set; }      // Expected close date
    public decimal? Amount { get; set; }         // Opportunity value
}
