namespace CYVITIX.Service.Datastore.Postgres.Models.CallAnalysis;

/// <summary>
/// Emotion analysis result of a call record, stored as jsonb.
/// </summary>
public class CallEmotionAnalysisResult
{
}
