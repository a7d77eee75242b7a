namespace CYVITIX.Service.Datastore.Postgres.Models.CallAnalysis;

/// <summary>
/// Talk-time analysis result of a call record, stored as jsonb.
/// </summary>
public class CallTalkTimeAnalysisResult
{
}
