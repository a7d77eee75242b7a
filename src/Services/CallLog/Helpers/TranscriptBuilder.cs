using System.Text;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

/// <summary>
/// Helper class for building transcript text from CallActivityMessage records.
/// </summary>
public static class TranscriptBuilder
{
    /// <summary>
    /// Builds a full transcript from a list of transcript messages.
    /// Concatenates all transcript content in chronological order.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <returns>Formatted transcript text</returns>
    public static string BuildFullTranscript(IEnumerable<CallActivityMessage> transcripts)
    {
        // Any() enumerates the source once before the query below enumerates it again, so a lazy
        // source is read twice.
        if (transcripts == null || !transcripts.Any())
        {
            return string.Empty;
        }

        // Sort by start time to ensure chronological order
        var sortedTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);

        var sb = new StringBuilder();

        foreach (var transcript in sortedTranscripts)
        {
            // A separator goes in only between messages, so the result has no leading or trailing
            // space.
            if (sb.Length > 0)
            {
                sb.Append(' ');
            }
            sb.Append(transcript.Content?.Trim());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Builds a transcript with speaker labels.
    /// Format: [Agent]: text [Customer]: text
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <returns>Transcript with speaker labels</returns>
    public static string BuildLabeledTranscript(IEnumerable<CallActivityMessage> transcripts)
    {
        if (transcripts == null || !transcripts.Any())
        {
            return string.Empty;
        }

        var sortedTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);

        var sb = new StringBuilder();
        SpeakerChannel? currentChannel = null;

        foreach (var transcript in sortedTranscripts)
        {
            // A new header is written only when the channel changes, so consecutive messages from
            // one speaker share a block and are joined with single spaces.
            if (transcript.Channel != currentChannel)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }

                // A channel other than Agent or Customer (or a null one) is labelled "Unknown" and
                // still gets its own header block.
                var speaker = transcript.Channel switch
                {
                    SpeakerChannel.Agent => "Agent",
                    SpeakerChannel.Customer => "Customer",
                    _ => "Unknown"
                };

                sb.AppendLine($"[{speaker}]:");
                currentChannel = transcript.Channel;
            }

            sb.Append(transcript.Content?.Trim());
            sb.Append(' ');
        }

        // Trim removes the trailing space left after the last message and any leading newline.
        return sb.ToString().Trim();
    }

    /// <summary>
    /// Builds a transcript with timestamps.
    /// Format: [01:23] Agent: Hello
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <returns>Transcript with timestamps and speaker labels</returns>
    public static string BuildTimestampedTranscript(IEnumerable<CallActivityMessage> transcripts)
    {
        if (transcripts == null || !transcripts.Any())
        {
            return string.Empty;
        }

        var sortedTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);

        var sb = new StringBuilder();

        foreach (var transcript in sortedTranscripts)
        {
            var startTime = TimeSpan.FromMilliseconds(transcript.StartTimeMs ?? 0);
            // Minutes and Seconds are the components of the TimeSpan, so hours are dropped: a
            // message at 3,725,000 ms (1 h 2 min 5 s) prints as [02:05].
            var timestamp = $"[{startTime.Minutes:D2}:{startTime.Seconds:D2}]";

            var speaker = transcript.Channel switch
            {
                SpeakerChannel.Agent => "Agent",
                SpeakerChannel.Customer => "Customer",
                _ => "Unknown"
            };

            sb.AppendLine($"{timestamp} {speaker}: {transcript.Content?.Trim()}");
        }

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Builds a transcript with full timestamps including end time.
    /// Format: [00:00:05.123 - 00:00:07.456] Agent: Hello
    /// </summary>
    public static string BuildDetailedTimestampedTranscript(IEnumerable<CallActivityMessage> transcripts)
    {
        if (transcripts == null || !transcripts.Any())
        {
            return string.Empty;
        }

        var sortedTranscripts = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);

        var sb = new StringBuilder();

        foreach (var transcript in sortedTranscripts)
        {
            var startMs = transcript.StartTimeMs ?? 0;
            // A missing end time is shown equal to the start, so the range reads as zero length.
            var endMs = transcript.EndTimeMs ?? startMs;

            var startTime = TimeSpan.FromMilliseconds(startMs);
            var endTime = TimeSpan.FromMilliseconds(endMs);

            var speaker = transcript.Channel switch
            {
                SpeakerChannel.Agent => "Agent",
                SpeakerChannel.Customer => "Customer",
                _ => "Unknown"
            };

            // The hh specifier holds only the hours component, so a time of 24 hours or more
            // wraps; 90,061,500 ms prints as 01:01:01.500.
            sb.AppendLine($"[{startTime:hh\\:mm\\:ss\\.fff} - {endTime:hh\\:mm\\:ss\\.fff}] {speaker}: {transcript.Content?.Trim()}");
        }

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Extracts a segment of transcript within a time range.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <param name="startTimeMs">Start time in milliseconds</param>
    /// <param name="endTimeMs">End time in milliseconds</param>
    /// <returns>Concatenated transcript text for the time range</returns>
    public static string ExtractSegment(IEnumerable<CallActivityMessage> transcripts, int startTimeMs, int endTimeMs)
    {
        if (transcripts == null || !transcripts.Any())
        {
            return string.Empty;
        }

        // A message is kept only when it lies wholly inside the range: one that starts before
        // startTimeMs or ends after endTimeMs is dropped, not clipped. A missing end falls back to
        // the start and a missing start to 0.
        var segment = transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t => 
                (t.StartTimeMs ?? 0) >= startTimeMs && 
                (t.EndTimeMs ?? t.StartTimeMs ?? 0) <= endTimeMs)
            .OrderBy(t => t.StartTimeMs ?? 0)
            .ThenBy(t => t.CreatedDate);

        var sb = new StringBuilder();

        foreach (var transcript in segment)
        {
            if (sb.Length > 0)
            {
                sb.Append(' ');
            }
            sb.Append(transcript.Content?.Trim());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Extracts a segment of transcript with context around a specific time.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <param name="centerTimeMs">Center time in milliseconds</param>
    /// <param name="contextWindowMs">Context in milliseconds on each side of the center time (default: 5000ms = 5 seconds)</param>
    /// <returns>Transcript segment around the specified time</returns>
    public static string ExtractSegmentWithContext(
        IEnumerable<CallActivityMessage> transcripts, 
        int centerTimeMs, 
        int contextWindowMs = 5000)
    {
        // With the default window, center 20000 gives the range 15000–25000; a center below the
        // window gives a negative start, which still matches messages from time 0.
        var startTimeMs = centerTimeMs - contextWindowMs;
        var endTimeMs = centerTimeMs + contextWindowMs;

        return ExtractSegment(transcripts, startTimeMs, endTimeMs);
    }

    /// <summary>
    /// Searches for keywords in the transcript.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <param name="keyword">Keyword to search for (case-insensitive)</param>
    /// <returns>Filtered transcript messages containing the keyword</returns>
    public static IEnumerable<CallActivityMessage> SearchTranscript(
        IEnumerable<CallActivityMessage> transcripts, 
        string keyword)
    {
        if (transcripts == null || string.IsNullOrEmpty(keyword))
        {
            return Enumerable.Empty<CallActivityMessage>();
        }

        // Only StartTimeMs orders the results, so messages with equal start times keep their input
        // order; the query is deferred and runs each time the result is enumerated.
        return transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && !string.IsNullOrEmpty(t.Content))
            .Where(t => t.Content.Contains(keyword, StringComparison.OrdinalIgnoreCase))
            .OrderBy(t => t.StartTimeMs ?? 0);
    }

    /// <summary>
    /// Gets transcripts filtered by speaker channel.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <param name="channel">Speaker channel to filter by</param>
    /// <returns>Filtered transcript messages for the specified channel</returns>
    public static IEnumerable<CallActivityMessage> GetByChannel(
        IEnumerable<CallActivityMessage> transcripts, 
        SpeakerChannel channel)
    {
        if (transcripts == null)
        {
            return Enumerable.Empty<CallActivityMessage>();
        }

        // Unlike the other filters, this one keeps messages with empty or null Content.
        return transcripts
            .Where(t => t.EventCategory == EventCategory.Transcript && t.Channel == channel)
            .OrderBy(t => t.StartTimeMs ?? 0);
    }

    /// <summary>
    /// Gets approximate word count from transcript messages.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <returns>Approximate word count</returns>
    public static int GetWordCount(IEnumerable<CallActivityMessage> transcripts)
    {
        var fullText = BuildFullTranscript(transcripts);
        if (string.IsNullOrWhiteSpace(fullText))
        {
            return 0;
        }

        // Whitespace splitting is only approximate: punctuation stays attached and other
        // separators such as non-breaking spaces are not split on.
        return fullText.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;
    }

    /// <summary>
    /// Gets word count by speaker channel.
    /// </summary>
    /// <param name="transcripts">Collection of CallActivityMessage records</param>
    /// <returns>Dictionary mapping SpeakerChannel to word count</returns>
    public static Dictionary<SpeakerChannel, int> GetWordCountByChannel(IEnumerable<CallActivityMessage> transcripts)
    {
        // Both keys exist up front, so callers can index either one without a lookup failing even
        // when there are no messages.
        var result = new Dictionary<SpeakerChannel, int>
        {
            { SpeakerChannel.Agent, 0 },
            { SpeakerChannel.Customer, 0 }
        };

        if (transcripts == null)
        {
            return result;
        }

        var transcriptMessages = transcripts.Where(t => t.EventCategory == EventCategory.Transcript);

        foreach (var transcript in transcriptMessages)
        {
            if (!string.IsNullOrEmpty(transcript.Content))
            {
                var wordCount = transcript.Content.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Length;
                
                // Words from messages on any other channel are not counted anywhere, so the two
                // totals can add up to less than GetWordCount.
                if (transcript.Channel == SpeakerChannel.Agent)
                {
                    result[SpeakerChannel.Agent] += wordCount;
                }
                else if (transcript.Channel == SpeakerChannel.Customer)
                {
                    result[SpeakerChannel.Customer] += wordCount;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gets total duration of transcripts in milliseconds.
    /// </summary>
    public static int GetTotalDurationMs(IEnumerable<CallActivityMessage> transcripts)
    {
        if (transcripts == null || !transcripts.Any())
        {
            return 0;
        }

        var transcriptList = transcripts.Where(t => t.EventCategory == EventCategory.Transcript).ToList();
        // Any() is checked because Min and Max throw on an empty sequence.
        if (!transcriptList.Any())
        {
            return 0;
        }

        var minStart = transcriptList.Min(t => t.StartTimeMs ?? 0);
        // Duration runs from the earliest start to the latest end, so gaps and overlaps between
        // speakers count once: spans 0–4000 and 10000–12000 give 12000, not 6000.
        var maxEnd = transcriptList.Max(t => t.EndTimeMs ?? t.StartTimeMs ?? 0);

        // A message with a null StartTimeMs counts as starting at 0, which stretches the span back
        // to the beginning.
        return maxEnd - minStart;
    }
}
