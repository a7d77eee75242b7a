namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

public static class TalkTimeAnalyzer
{
    /// <summary>
    /// Computes exclusive agent/customer/silence breakdown over the full call duration.
    ///
    /// Uses the CDR-reported start (0, if CDR gave timing) and end extended to
    /// cover the last utterance, so gaps at the start or end of a transcript
    /// count as silence. Overlapping
    /// utterances from both speakers are split evenly; utterances from only
    /// one speaker count fully to that speaker; gaps with no utterances count
    /// as silence. Returned values are mutually exclusive and sum to
    /// <see cref="TalkTimeAnalysis.TotalDurationMs"/>.
    /// </summary>
    /// <param name="transcripts">Agent/Customer transcript events.</param>
    /// <param name="callDurationMs">Optional CDR-reported call duration. When
    /// present, defines the authoritative start (0) and end of the call.</param>
    public static TalkTimeAnalysis Analyze(
        IEnumerable<DomainModels.CallActivityMessage> transcripts,
        int? callDurationMs = null)
    {
        var transcriptList = transcripts
            .Where(t => t.EventCategory == Enums.EventCategory.Transcript
                     && t.StartTimeMs.HasValue
                     && t.EndTimeMs.HasValue)
            .ToList();

        if (!transcriptList.Any()) return new TalkTimeAnalysis();

        var utteranceMin = transcriptList.Min(t => t.StartTimeMs ?? 0);
        var utteranceMax = transcriptList.Max(t => t.EndTimeMs ?? 0);

        // With a positive CDR duration the span starts at 0, so leading silence before the first
        // utterance counts; without one, the span starts at the first utterance.
        var minStart = (callDurationMs is > 0) ? 0 : utteranceMin;
        // The end is stretched to the last utterance if it runs past the CDR duration, e.g. CDR
        // 60000 with an utterance ending at 61500 gives a span of 61500.
        var maxEnd   = (callDurationMs is > 0)
            ? Math.Max(utteranceMax, callDurationMs.Value)
            : utteranceMax;

        var totalDurationMs = Math.Max(0, maxEnd - minStart);
        // An empty result has every value zero, which also avoids dividing by zero in the
        // percentages.
        if (totalDurationMs == 0) return new TalkTimeAnalysis();

        var (agentMs, customerMs, _) = ComputeExclusiveTalkMs(transcriptList, minStart, maxEnd);
        // Silence is whatever the talk credits leave over, so the three parts sum to the total;
        // the clamp guards the subtraction from going negative.
        var silenceTimeMs = Math.Max(0, totalDurationMs - agentMs - customerMs);

        return new TalkTimeAnalysis
        {
            AgentTalkTimeMs    = agentMs,
            CustomerTalkTimeMs = customerMs,
            SilenceTimeMs      = silenceTimeMs,
            TotalDurationMs    = totalDurationMs,
            AgentPercent       = (double)agentMs    / totalDurationMs * 100,
            CustomerPercent    = (double)customerMs / totalDurationMs * 100,
            SilencePercent     = (double)silenceTimeMs / totalDurationMs * 100
        };
    }

    /// <summary>
    /// Sweep-line computation of mutually exclusive agent/customer talk time
    /// over the span [minStart, maxEnd]. Overlapping intervals from both
    /// speakers are split evenly; single-speaker intervals count fully to
    /// that speaker; gaps are not counted (caller should derive silence as
    /// totalDuration - agent - customer).
    /// </summary>
    public static (int agentMs, int customerMs, int overlapMs) ComputeExclusiveTalkMs(
        IReadOnlyList<DomainModels.CallActivityMessage> transcriptList,
        int minStart,
        int maxEnd)
    {
        var totalDurationMs = Math.Max(0, maxEnd - minStart);
        if (totalDurationMs == 0 || transcriptList.Count == 0) return (0, 0, 0);

        // Sweep-line over clamped utterance boundaries. Gaps between one
        // utterance's end and the next's start are silence and must not be
        // filled in as talk or overtalk.
        var events = new List<(int timeMs, int agentDelta, int customerDelta)>(transcriptList.Count * 2);
        foreach (var t in transcriptList)
        {
            // Clamping to the span keeps talk from exceeding the total when an utterance starts
            // before minStart.
            var start = Math.Clamp(t.StartTimeMs ?? 0, minStart, maxEnd);
            var end   = Math.Clamp(t.EndTimeMs   ?? 0, minStart, maxEnd);
            if (end <= start) continue;
            // Utterances on any other channel add no events and so end up counted as silence.
            if (t.Channel == Enums.SpeakerChannel.Agent)
            {
                events.Add((start, 1, 0));
                events.Add((end,  -1, 0));
            }
            else if (t.Channel == Enums.SpeakerChannel.Customer)
            {
                events.Add((start, 0, 1));
                events.Add((end,   0, -1));
            }
        }

        if (events.Count == 0) return (0, 0, 0);

        // Ties at the same time need no ordering: a zero-length segment is never credited, so only
        // the counter totals after all events at that time matter.
        events.Sort((a, b) => a.timeMs.CompareTo(b.timeMs));

        long agentExclusiveMs = 0;
        long customerExclusiveMs = 0;
        long overlapMs = 0;
        int activeAgent = 0;
        int activeCustomer = 0;
        int prevTime = events[0].timeMs;

        foreach (var ev in events)
        {
            // Several events can share one time; only a positive gap is a segment, and it is
            // credited using the counters as they stood before this event applies.
            if (ev.timeMs > prevTime)
            {
                var segment = ev.timeMs - prevTime;
                var agentActive    = activeAgent    > 0;
                var customerActive = activeCustomer > 0;

                if (agentActive && customerActive)
                {
                    // Both speakers: overlap - split evenly for exclusive credit (odd remainder goes to customer)
                    overlapMs += segment;
                    // Example: a 7 ms overlap gives the agent 3 ms and the customer 4 ms, so agent
                    // plus customer never exceeds the span and silence stays non-negative.
                    agentExclusiveMs    += segment / 2;
                    customerExclusiveMs += segment - (segment / 2);
                }
                else if (agentActive)
                {
                    agentExclusiveMs += segment;
                }
                else if (customerActive)
                {
                    customerExclusiveMs += segment;
                }
                // Neither active: silence, intentionally not credited to either party.
            }

            // Counters rather than flags, so nested or overlapping utterances from the same
            // speaker are not double counted: two agent utterances over the same 100 ms still
            // credit 100 ms.
            activeAgent    += ev.agentDelta;
            activeCustomer += ev.customerDelta;
            prevTime = ev.timeMs;
        }

        // Sums are kept in long and capped at int.MaxValue on return.
        return (
            (int)Math.Min(int.MaxValue, agentExclusiveMs),
            (int)Math.Min(int.MaxValue, customerExclusiveMs),
            (int)Math.Min(int.MaxValue, overlapMs));
    }

    /// <summary>
    /// Calculates agent talk time percentage
    /// </summary>
    public static double CalculateAgentTalkPercent(IEnumerable<DomainModels.CallActivityMessage> transcripts) =>
        Analyze(transcripts).AgentPercent;

    /// <summary>
    /// Calculates customer talk time percentage
    /// </summary>
    public static double CalculateCustomerTalkPercent(IEnumerable<DomainModels.CallActivityMessage> transcripts) =>
        Analyze(transcripts).CustomerPercent;

    /// <summary>
    /// Calculates silence percentage
    /// </summary>
    public static double CalculateSilencePercent(IEnumerable<DomainModels.CallActivityMessage> transcripts, int totalDurationMs) =>
        Analyze(transcripts, totalDurationMs > 0 ? totalDurationMs : null).SilencePercent;

    /// <summary>
    /// Finds periods of silence (gaps between speakers)
    /// </summary>
    /// <param name="transcripts">Transcript events</param>
    /// <param name="minSilenceMs">Minimum silence duration to report (default: 3000ms)</param>
    public static IEnumerable<(int startMs, int endMs, int durationMs)> FindSilencePeriods(
        IEnumerable<DomainModels.CallActivityMessage> transcripts,
        int minSilenceMs = 3000)
    {
        var transcriptList = transcripts
            .Where(t => t.EventCategory == Enums.EventCategory.Transcript
                     && t.StartTimeMs.HasValue
                     && t.EndTimeMs.HasValue)
            .OrderBy(t => t.StartTimeMs)
            .ToList();

        // Only gaps between consecutive utterances in start order are reported, regardless of
        // speaker; time before the first or after the last is not.
        if (transcriptList.Count < 2) yield break;

        var currentEnd = int.MinValue;
        for (int i = 0; i < transcriptList.Count - 1; i++)
        {
            currentEnd = Math.Max(currentEnd, transcriptList[i].EndTimeMs!.Value);
            var nextStart = transcriptList[i + 1].StartTimeMs!.Value;
            // Negative when utterances overlap, so such pairs never pass a non-negative threshold.
            var gapMs = nextStart - currentEnd;

            if (gapMs >= minSilenceMs)
            {
                yield return (currentEnd, nextStart, gapMs);
            }
        }
    }

    /// <summary>
    /// Calculates overtalk time (simultaneous speaking)
    /// </summary>
    public static int CalculateOvertalkMs(IEnumerable<DomainModels.CallActivityMessage> transcripts)
    {
        var transcriptList = transcripts
            .Where(t => t.EventCategory == Enums.EventCategory.Transcript
                     && t.StartTimeMs.HasValue
                     && t.EndTimeMs.HasValue)
            .OrderBy(t => t.StartTimeMs)
            .ToList();

        if (transcriptList.Count < 2) return 0;

        int overtalkMs = 0;

        for (int i = 0; i < transcriptList.Count - 1; i++)
        {
            var current = transcriptList[i];

            for (int j = i + 1; j < transcriptList.Count; j++)
            {
                var next = transcriptList[j];

                // No overlap if next starts after current ends
                if (next.StartTimeMs >= current.EndTimeMs)
                    break;

                // Check if different speakers
                if (current.Channel != next.Channel)
                {
                    // Calculate overlap duration
                    var overlapStart = Math.Max(current.StartTimeMs!.Value, next.StartTimeMs!.Value);
                    var overlapEnd = Math.Min(current.EndTimeMs!.Value, next.EndTimeMs!.Value);
                    var overlapDuration = Math.Max(0, overlapEnd - overlapStart);
                    // Each pair is summed separately, so three-way overlaps can add the same time
                    // more than once; this can differ from the overlap returned by
                    // ComputeExclusiveTalkMs.
                    overtalkMs += overlapDuration;
                }
            }
        }

        return overtalkMs;
    }
}
