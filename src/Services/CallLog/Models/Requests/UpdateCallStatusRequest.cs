/*
 * Names a call by id and its new status, optionally with a reason and disposition code.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

public record UpdateCallStatusRequest
{
    public required Guid CallId { get; init; }
    public required string Status { get; init; }
    public string? StatusReason { get; init; }
    public string? DispositionCode { get; init; }
}
