/*
 * Holds the result of TalkTimeAnalyzer.Analyze: agent, customer and silence milliseconds that sum
 * to TotalDurationMs, with each percent being its part of that total.
 */
namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers;

/// <summary>
/// Breakdown of talk time from transcript data
/// </summary>
public record TalkTimeAnalysis
{
    public double AgentPercent { get; init; }
    public double CustomerPercent { get; init; }
    public double SilencePercent { get; init; }
    public int AgentTalkTimeMs { get; init; }
    public int CustomerTalkTimeMs { get; init; }
    public int SilenceTimeMs { get; init; }
    /// <summary>
    /// Stays zero, as do all other fields, when there are no timed transcripts.
    /// </summary>
    public int TotalDurationMs { get; init; }
}
