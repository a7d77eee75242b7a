using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Service for managing BookmarkEvents - the triggers that fire during calls
/// when keywords, questions, or other detectable items are identified.
/// </summary>
public interface IBookmarkEventService
{
    #region Create Events

    /// <summary>
    /// Creates a new bookmark event for a call.
    /// </summary>
    Task<BookmarkEvent> CreateEventAsync(
        Guid callId,
        string tenantCode,
        BookmarkEventCategory category,
        BookmarkEventSource source,
        string matchedText,
        Guid? ruleId = null,
        string? agentId = null,
        double? confidence = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a bookmark event from a taxonomy rule match.
    /// </summary>
    Task<BookmarkEvent> CreateFromRuleMatchAsync(
        Guid callId,
        string tenantCode,
        Guid ruleId,
        string matchedText,
        BookmarkEventCategory category,
        double? confidence = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a bookmark event from an AI detection.
    /// </summary>
    Task<BookmarkEvent> CreateFromAIDetectionAsync(
        Guid callId,
        string tenantCode,
        string matchedText,
        BookmarkEventCategory category,
        double confidenceScore,
        string? rationale = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a manual bookmark event (agent-triggered).
    /// </summary>
    Task<BookmarkEvent> CreateManualBookmarkAsync(
        Guid callId,
        string tenantCode,
        string agentId,
        BookmarkEventCategory category,
        string? description = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a bookmark event and its associated action in one call.
    /// Useful for quickly creating event-action pairs.
    /// </summary>
    Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateEventWithActionAsync(
        Guid callId,
        string tenantCode,
        BookmarkEventCategory category,
        BookmarkEventSource source,
        string matchedText,
        ActionType actionType,
        Guid? ruleId = null,
        double? confidence = null,
        double? offsetSeconds = null,
        string channel = "customer",
        string? actionDescription = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a question bookmark event with a question action.
    /// </summary>
    Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateQuestionEventAsync(
        Guid callId,
        string tenantCode,
        string questionText,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? confidenceScore = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a next step bookmark event with a task/recommendation action.
    /// </summary>
    Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateNextStepEventAsync(
        Guid callId,
        string tenantCode,
        string triggerText,
        string suggestedNextStep,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates an alert bookmark event with an alert action.
    /// </summary>
    Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateAlertEventAsync(
        Guid callId,
        string tenantCode,
        string matchedText,
        string alertMessage,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default);

    #endregion

    #region Queries

    /// <summary>
    /// Gets a bookmark event by its ID.
    /// </summary>
    Task<BookmarkEvent?> GetByIdAsync(
        Guid eventId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a bookmark event by its ID with all associated actions.
    /// </summary>
    Task<BookmarkEvent?> GetByIdWithActionsAsync(
        Guid eventId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all bookmark events for a specific call.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetByCallIdAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all bookmark events for a specific call with their actions.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetByCallIdWithActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets bookmark events by taxonomy rule ID.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetByRuleIdAsync(
        Guid ruleId,
        int limit = 100,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets bookmark events by category for a call.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetByCategoryAsync(
        Guid callId,
        BookmarkEventCategory category,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets bookmark events by source for a call.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetBySourceAsync(
        Guid callId,
        BookmarkEventSource source,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all events that have pending or in-progress actions.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetEventsWithPendingActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets questions that are awaiting answers.
    /// </summary>
    Task<IEnumerable<BookmarkEvent>> GetUnansweredQuestionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets event counts by category.
    /// </summary>
    Task<Dictionary<BookmarkEventCategory, int>> GetEventCountsByCategoryAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets question completion statistics for a call.
    /// </summary>
    Task<(int TotalQuestions, int AnsweredQuestions, double AnswerRate)> GetQuestionStatsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets action completion statistics for a call.
    /// </summary>
    Task<ActionCompletionStats> GetActionCompletionStatsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    #endregion
}
