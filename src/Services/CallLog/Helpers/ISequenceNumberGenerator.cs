namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

/// <summary>
/// Interface for generating sequence numbers for call events.
/// </summary>
public interface ISequenceNumberGenerator
{
    /// <summary>
    /// Gets the next sequence number for a call.
    /// </summary>
    Task<int> GetNextAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the current sequence number without incrementing (for read-only scenarios).
    /// </summary>
    Task<int> GetCurrentAsync(Guid callId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Resets the sequence number for a call (for retry scenarios).
    /// </summary>
    Task ResetAsync(Guid callId, CancellationToken cancellationToken = default);
}
