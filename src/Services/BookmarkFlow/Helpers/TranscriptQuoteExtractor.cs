using System.Text;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Helpers;

/// <summary>
/// Extracts quote text from transcript data based on timestamps.
/// </summary>
public static class TranscriptQuoteExtractor
{
    /// <summary>
    /// Extract quote text from transcripts within a time window around the bookmark.
    /// Returns unlabeled text (no speaker labels).
    /// </summary>
    /// <param name="transcripts">All transcripts for the call.</param>
    /// <param name="startTimeMs">Bookmark start time in milliseconds.</param>
    /// <param name="endTimeMs">Bookmark end time in milliseconds.</param>
    /// <param name="contextWindowMs">Additional time window (ms) before/after to include context. Default 5 seconds.</param>
    /// <returns>Extracted quote text, or empty string if no relevant transcripts found.</returns>
    public static string ExtractQuote(
        IEnumerable<CallActivityMessage> transcripts,
        int startTimeMs,
        int endTimeMs,
        int contextWindowMs = 5000)
    {
        if (transcripts == null || !transcripts.Any())
            return string.Empty;

        // The start is clamped at 0 so early bookmarks don't produce a negative window. The end is
        // not clamped: an endTimeMs near int.MaxValue wraps negative in unchecked arithmetic and
        // matches nothing.
        var windowStart = Math.Max(0, startTimeMs - contextWindowMs);
        var windowEnd = endTimeMs + contextWindowMs;

        // Sorting by CreatedDate as a tiebreak keeps chunks that share a start time in a
        // repeatable order.
        var relevantTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t =>
            {
                // A chunk with no start time counts as starting at 0, and one with no end time is
                // a single point at its start, so chunks lacking timing still compete for the
                // window.
                var transcriptStart = t.StartTimeMs ?? 0;
                var transcriptEnd = t.EndTimeMs ?? transcriptStart;
                // Any overlap is enough, and both ends are inclusive. For a bookmark of
                // 10000–12000 ms with a 5000 ms context, the window is 5000–17000, so a chunk
                // running 16000–20000 is included whole.
                return transcriptStart <= windowEnd && transcriptEnd >= windowStart;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate)
            .ToList();

        if (!relevantTranscripts.Any())
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var transcript in relevantTranscripts)
        {
            if (sb.Length > 0)
                sb.Append(' ');
            // Content that is only whitespace passes the filter, so it adds a bare separator
            // space.
            sb.Append(transcript.Content?.Trim());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Extract quote text from transcripts within a time window, grouped by speaker channel.
    /// Inserts newlines between chunks from different speakers so roles are unambiguous in the output.
    /// </summary>
    public static string ExtractLabeledQuote(
        IEnumerable<CallActivityMessage> transcripts,
        int startTimeMs,
        int endTimeMs,
        int contextWindowMs = 5000)
    {
        if (transcripts == null || !transcripts.Any())
            return string.Empty;

        var windowStart = Math.Max(0, startTimeMs - contextWindowMs);
        var windowEnd = endTimeMs + contextWindowMs;

        var relevantTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t =>
            {
                var transcriptStart = t.StartTimeMs ?? 0;
                var transcriptEnd = t.EndTimeMs ?? transcriptStart;
                return transcriptStart <= windowEnd && transcriptEnd >= windowStart;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate)
            .ToList();

        if (!relevantTranscripts.Any())
            return string.Empty;

        var sb = new StringBuilder();
        SpeakerChannel? currentChannel = null;

        foreach (var transcript in relevantTranscripts)
        {
            // A label is written only when the channel changes. Consecutive chunks from the same
            // speaker are joined with a space under one label.
            if (currentChannel != transcript.Channel)
            {
                // Each change of speaker after the first starts a new line, so the output never
                // begins with a newline.
                if (sb.Length > 0)
                    sb.Append("\n");

                var speakerLabel = transcript.Channel switch
                {
                    SpeakerChannel.Agent    => "Agent",
                    SpeakerChannel.Customer => "Customer",
                    _                       => "Unknown"
                };
                sb.Append($"{speakerLabel}: ");
                currentChannel = transcript.Channel;
            }
            else if (sb.Length > 0)
            {
                sb.Append(' ');
            }
            sb.Append(transcript.Content?.Trim());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Gets the speaker channel (role) that was active at the given timestamp.
    /// </summary>
    public static SpeakerChannel? GetSpeakerAt(IEnumerable<CallActivityMessage> transcripts, int timeMs)
    {
        if (transcripts == null)
            return null;

        // Unlike the quote methods, this does not skip empty content. At a time where one chunk
        // ends and the next begins, the earlier-starting chunk wins.
        var transcript = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript)
            .Where(t =>
            {
                var start = t.StartTimeMs ?? 0;
                var end = t.EndTimeMs ?? start;
                return timeMs >= start && timeMs <= end;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .FirstOrDefault();

        return transcript?.Channel;
    }

    /// <summary>
    /// Expands timestamps to sentence boundaries where possible.
    /// </summary>
    public static (int AdjustedStartMs, int AdjustedEndMs) ExpandToSentenceBoundary(
        IEnumerable<CallActivityMessage> transcripts,
        int startTimeMs,
        int endTimeMs)
    {
        if (transcripts == null || !transcripts.Any())
            return (startTimeMs, endTimeMs);

        var sortedTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate)
            .ToList();

        if (!sortedTranscripts.Any())
            return (startTimeMs, endTimeMs);

        // Find transcripts that contain our bookmark times
        var adjustedStart = startTimeMs;
        // This takes the last chunk that starts at or before the bookmark start, even if it ended
        // well before it.
        var startChunk = sortedTranscripts
            .Where(t => (t.StartTimeMs ?? 0) <= startTimeMs)
            .LastOrDefault();

        if (startChunk != null)
        {
            var content = startChunk.Content ?? string.Empty;
            // Check whether this chunk contains a sentence end
            var lastPunctuation = content.LastIndexOfAny(new[] { '.', '!', '?' });
            // The start moves back to the chunk start only when the chunk has no . ! or ?, which
            // means the bookmark began mid-sentence. Otherwise the original start is kept.
            if (lastPunctuation < 0) // No sentence end found
            {
                // Use this chunk's start as the setup
                adjustedStart = startChunk.StartTimeMs ?? startTimeMs;
            }
        }

        var adjustedEnd = endTimeMs;
        // Chunks are in start order, so this picks the earliest-starting chunk that ends at or
        // after the bookmark end. A chunk without an end time is judged by its start.
        var endChunk = sortedTranscripts
            .Where(t => (t.EndTimeMs ?? t.StartTimeMs ?? 0) >= endTimeMs)
            .FirstOrDefault();

        if (endChunk != null)
        {
            var content = endChunk.Content ?? string.Empty;
            // Check if this chunk ends a sentence
            var hasSentenceEnd = content.IndexOfAny(new[] { '.', '!', '?' }) >= 0;
            // Any punctuation anywhere in the chunk counts, not only at its end. If the chunk has
            // no end time, the original end is kept.
            if (hasSentenceEnd)
            {
                adjustedEnd = endChunk.EndTimeMs ?? endTimeMs;
            }
        }

        return (adjustedStart, adjustedEnd);
    }

    /// <summary>
    /// Gets the transcript chunk at the specified time.
    /// </summary>
    public static CallActivityMessage? GetChunkAt(IEnumerable<CallActivityMessage> transcripts, int timeMs)
    {
        if (transcripts == null)
            return null;

        // Boundary times are inclusive. Empty-content chunks are not filtered out here.
        return transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript)
            .Where(t =>
            {
                var start = t.StartTimeMs ?? 0;
                var end = t.EndTimeMs ?? start;
                return timeMs >= start && timeMs <= end;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .FirstOrDefault();
    }

    /// <summary>
    /// Gets all transcript chunks within the specified time range.
    /// </summary>
    public static IEnumerable<CallActivityMessage> GetChunksInRange(
        IEnumerable<CallActivityMessage> transcripts,
        int startTimeMs,
        int endTimeMs)
    {
        if (transcripts == null)
            return Enumerable.Empty<CallActivityMessage>();

        // The query is deferred and not materialised, so the source is re-enumerated each time the
        // result is iterated.
        return transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript)
            .Where(t =>
            {
                var start = t.StartTimeMs ?? 0;
                var end = t.EndTimeMs ?? start;
                return start <= endTimeMs && end >= startTimeMs;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);
    }

    /// <summary>
    /// Extracts quote from transcripts based on matched text within the bookmark time range.
    /// More precise than ExtractQuote when we have specific evidence text.
    /// </summary>
    public static string ExtractQuoteAroundMatch(
        IEnumerable<CallActivityMessage> transcripts,
        string matchedText,
        int contextWindowMs = 5000)
    {
        if (transcripts == null || string.IsNullOrEmpty(matchedText))
            return string.Empty;

        // Find the transcript containing the matched text
        var matchingTranscript = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t => t.Content.Contains(matchedText, StringComparison.OrdinalIgnoreCase))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .FirstOrDefault();

        // If no chunk contains the text, the caller gets the text back unchanged rather than an
        // empty string.
        if (matchingTranscript == null)
            return matchedText; // Return the matched text itself as fallback

        var matchStart = matchingTranscript.StartTimeMs ?? 0;
        var matchEnd = matchingTranscript.EndTimeMs ?? matchStart;

        // The window is rebuilt around the matching chunk's own times and searched across all
        // transcripts, so neighbouring chunks within the context are included.
        return ExtractQuote(transcripts, matchStart, matchEnd, contextWindowMs);
    }

    /// <summary>
    /// Extracts a timestamped quote from transcripts within the bookmark time range.
    /// Similar to ExtractQuote but includes timestamp prefixes like [MM:SS] Speaker: text.
    /// </summary>
    /// <param name="transcripts">All transcripts for the call.</param>
    /// <param name="startTimeMs">Bookmark start time in milliseconds.</param>
    /// <param name="endTimeMs">Bookmark end time in milliseconds.</param>
    /// <returns>Formatted quote with timestamps, or empty string if no relevant transcripts found.</returns>
    public static string ExtractTimestampedQuote(
        IEnumerable<CallActivityMessage> transcripts,
        int startTimeMs,
        int endTimeMs)
    {
        if (transcripts == null || !transcripts.Any())
            return string.Empty;

        // Get transcripts that overlap with bookmark time range
        var relevantTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t =>
            {
                var transcriptStart = t.StartTimeMs ?? 0;
                var transcriptEnd = t.EndTimeMs ?? transcriptStart;
                // There is no context padding here. Only chunks overlapping the exact bookmark
                // range are used.
                return transcriptStart <= endTimeMs && transcriptEnd >= startTimeMs;
            })
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate)
            .ToList();

        if (!relevantTranscripts.Any())
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var transcript in relevantTranscripts)
        {
            var time = TimeSpan.FromMilliseconds(transcript.StartTimeMs ?? 0);
            // Minutes come from TotalMinutes and are not wrapped at the hour. For example, 75000
            // ms gives [01:15] and 3725000 ms gives [62:05].
            var timeStamp = $"[{(int)time.TotalMinutes:D2}:{time.Seconds:D2}]";
            var speaker = transcript.Channel switch
            {
                SpeakerChannel.Agent => "Agent",
                SpeakerChannel.Customer => "Customer",
                _ => "Unknown"
            };
            sb.AppendLine($"{timeStamp} {speaker}: {transcript.Content?.Trim()}");
        }

        // AppendLine leaves a trailing newline after the last entry, and Trim removes it.
        return sb.ToString().Trim();
    }
}
