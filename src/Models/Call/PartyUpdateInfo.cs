/*
 * Records one change of call party: the old and new party ids, the reason, the UTC time, the user,
 * and the offset into the call in milliseconds.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class PartyUpdateInfo
{
    public string? PreviousPartyId { get; set; }
    public string? NewPartyId { get; set; }
    public string? Reason { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
    public string? UpdatedByUserId { get; set; }
    public int? AtCallTimeMs { get; set; }
}
