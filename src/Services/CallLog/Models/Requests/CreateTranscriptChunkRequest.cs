/*
 * Pairs one transcript segment with the call it belongs to and its tenant; the language code may
 * be omitted.
 */
using CYVITIX.Service.Base.Models;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

public record CreateTranscriptChunkRequest
{
    public required Guid CallId { get; init; }

    public required string TenantCode { get; init; }

    public required TranscriptSegment segment { get; init; }

    public string? LanguageCode { get; init; }
}
