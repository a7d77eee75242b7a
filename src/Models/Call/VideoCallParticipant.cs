/*
 * Describes one video call participant: identity fields, organizer and subscriber flags, a source,
 * and average, minimum and maximum engagement, which stay null unless they are set.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class VideoCallParticipant
{
    public string? RvcUserId { get; set; }
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? CoreId { get; set; }
    public string? TenantCode { get; set; }
    public bool IsOrganizer { get; set; }
    public bool IsRocketVideoSubscriber { get; set; }
    public string? Source { get; set; }
    public double? AverageEngagement { get; set; }
    public double? MinEngagement { get; set; }
    public double? MaxEngagement { get; set; }
}
