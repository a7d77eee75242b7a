namespace CYVITIX.Service.Datastore.Postgres.Models.CallAnalysis;

/// <summary>
/// Sentiment analysis result of a call record, stored as jsonb.
/// </summary>
public class CallSentimentAnalysisResult
{
}
