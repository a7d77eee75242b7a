namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

using Microsoft.EntityFrameworkCore;
using System.Collections.Concurrent;

/// <summary>
/// Generates sequence numbers for call activity messages
/// </summary>
public class SequenceNumberGenerator : ISequenceNumberGenerator
{
    private readonly CyvitixDbContext _dbContext;
    private readonly ConcurrentDictionary<Guid, int> _sequences = new();
    private readonly SemaphoreSlim _lock = new(1, 1);

    public SequenceNumberGenerator(CyvitixDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    /// <summary>
    /// Gets the next sequence number for a call
    /// </summary>
    public async Task<int> GetNextAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // One lock covers every call, so the database lookup and the increment run as one step and
        // two callers never get the same number.
        await _lock.WaitAsync(cancellationToken);
        try
        {
            // On a cache miss the counter resumes from the highest stored number, so a call with
            // no messages starts at 1 and one whose maximum is 7 continues at 8.
            if (!_sequences.TryGetValue(callId, out var currentSeq))
            {
                // Check database for highest sequence number for this call
                currentSeq = await _dbContext.CallActivityMessages
                    .Where(m => m.CallId == callId)
                    .MaxAsync(m => (int?)m.SequenceNo, cancellationToken) ?? 0;
            }

            var nextSeq = currentSeq + 1;
            _sequences[callId] = nextSeq;
            
            return nextSeq;
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Gets the current sequence number for a call
    /// </summary>
    public async Task<int> GetCurrentAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Reads without the lock, so it may see a value just before a concurrent GetNextAsync
        // stores its increment.
        if (_sequences.TryGetValue(callId, out var currentSeq))
        {
            return currentSeq;
        }

        // Check database
        return await _dbContext.CallActivityMessages
            .Where(m => m.CallId == callId)
            .MaxAsync(m => (int?)m.SequenceNo, cancellationToken) ?? 0;
    }

    /// <summary>
    /// Resets the sequence number for a call
    /// </summary>
    public Task ResetAsync(Guid callId, CancellationToken cancellationToken = default)
    {
        // Only drops the cached counter; the next GetNextAsync re-reads the database maximum
        // instead of restarting at 1.
        _sequences.TryRemove(callId, out _);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the cache
    /// </summary>
    public void ClearCache()
    {
        _sequences.Clear();
    }
}
