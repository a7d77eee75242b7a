using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Models.Requests;

/// <summary>
/// Represents an AI-generated insight for a call, including sentiment analysis, topic extraction, and processing metadata.
/// </summary>
/// <remarks>This record captures a comprehensive set of AI analysis results and statistics related to a call,
/// such as overall sentiment, keyword detection, talk-listen ratios, and processing details. It is typically used to
/// transfer insight data between system components or to persist analysis results. All properties are optional, allowing
/// for partial data population as available.</remarks>
public record CallAIInsightRequest
{
    /// <summary>
    /// Gets the overall emotional tone expressed by the caller during the interaction.
    /// </summary>
    public CallSentiment? OverallSentiment { get; init; }

    /// <summary>
    /// Gets the sentiment score associated with this instance, if available.
    /// </summary>
    public double? SentimentScore { get; init; }

    /// <summary>
    /// Gets the confidence score associated with the prediction.
    /// </summary>
    public double? ConfidenceScore { get; init; }

    /// <summary>
    /// Gets the main topic associated with the current item.
    /// </summary>
    public string? PrimaryTopic { get; init; }

    /// <summary>
    /// Gets the collection of secondary topics associated with this item.
    /// </summary>
    public IEnumerable<string>? SecondaryTopics { get; init; }

    /// <summary>
    /// Gets a brief summary of the conversation, typically limited to a single concise paragraph or key points.
    /// </summary>
    public string? SummaryShort { get; init; }

    /// <summary>
    /// Gets a detailed summary of the conversation, including key points and context.
    /// </summary>
    public string? SummaryDetailed { get; init; }

    /// <summary>
    /// Gets the collection of risk flags associated with the caller. Each flag represents a specific risk identified during the call.
    /// </summary>
    public IEnumerable<string>? RiskFlags { get; init; }

    /// <summary>
    /// Gets the percentage of the conversation during which the agent is speaking.
    /// </summary>
    public double? AgentTalkTimePercent { get; init; }

    /// <summary>
    /// Gets the percentage of the conversation during which the customer is speaking.
    /// </summary>
    public double? CustomerTalkTimePercent { get; init; }

    /// <summary>
    /// Gets the percentage of silence observed in the associated audio segment.
    /// </summary>
    public double? SilencePercent { get; init; }

    /// <summary>
    /// Gets the version identifier of the model used for processing.
    /// </summary>
    public string? ModelVersion { get; init; }

    /// <summary>
    /// Gets the time, in milliseconds, that was taken to process the current operation.
    /// </summary>
    public int? ProcessingTimeMs { get; init; }

    /// <summary>
    /// Gets the number of input tokens processed during the operation.
    /// </summary>
    public long? InputTokens { get; init; }

    /// <summary>
    /// Gets the number of output tokens generated in the response.
    /// </summary>
    public long? OutputTokens { get; init; }

    /// <summary>
    /// Gets the raw, unprocessed JSON response returned by the API.
    /// </summary>
    public string? RawResponseJson { get; init; }
}
