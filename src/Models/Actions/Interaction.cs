/*
 * Holds one interaction record: a new GUID string id by default, free-text type and status, a
 * time, and optional links to a call and a campaign.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Actions;

public class Interaction
{
    public string Id { get; set; } = $"{Guid.NewGuid()}";
    public string Type { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime Time { get; set; }
    public string? CallEventId { get; set; }
    public string? CampaignId { get; set; }
    public int CallDuration { get; set; }
    public string? CallRecordWrapUpStatus { get; set; }
}
