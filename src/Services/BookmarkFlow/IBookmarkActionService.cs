using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Service for managing BookmarkEventActions - the actionable things that should be done
/// when a bookmark event is detected during a call.
/// </summary>
public interface IBookmarkActionService
{
    #region Create Actions

    /// <summary>
    /// Creates a new action linked to a bookmark event.
    /// </summary>
    Task<BookmarkEventAction> CreateActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        ActionType actionType,
        string? actionDescription = null,
        string? content = null,
        string? sObjectType = null,
        Dictionary<string, string>? fields = null,
        string? rationale = null,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a standalone action not linked to a specific bookmark event.
    /// </summary>
    Task<BookmarkEventAction> CreateStandaloneActionAsync(
        Guid callId,
        string tenantCode,
        ActionType actionType,
        string? actionDescription = null,
        string? content = null,
        string? sObjectType = null,
        Dictionary<string, string>? fields = null,
        string? rationale = null,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a question action (for Question type bookmark events).
    /// </summary>
    Task<BookmarkEventAction> CreateQuestionActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string? actionDescription = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a case creation action with the specified fields.
    /// </summary>
    Task<BookmarkEventAction> CreateCaseActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string sObjectType,
        Dictionary<string, string> preFilledFields,
        string? rationale = null,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates an opportunity creation action.
    /// </summary>
    Task<BookmarkEventAction> CreateOpportunityActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        Dictionary<string, string> preFilledFields,
        string? rationale = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a note action.
    /// </summary>
    Task<BookmarkEventAction> CreateNoteActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string noteContent,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a task creation action.
    /// </summary>
    Task<BookmarkEventAction> CreateTaskActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string taskDescription,
        DateTime? dueDate = null,
        string? assignToUserId = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a next step recommendation action.
    /// </summary>
    Task<BookmarkEventAction> CreateNextStepActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string description,
        string? rationale = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates an alert/notification action.
    /// </summary>
    Task<BookmarkEventAction> CreateAlertActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string alertMessage,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Bulk creates multiple actions at once.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> CreateActionsAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        IEnumerable<CreateActionRequest> requests,
        CancellationToken cancellationToken = default);

    #endregion

    #region Update Actions

    /// <summary>
    /// Updates an action's status.
    /// </summary>
    Task<BookmarkEventAction> UpdateStatusAsync(
        Guid actionId,
        ActionExecutionStatus newStatus,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks an action as ready for execution.
    /// </summary>
    Task<BookmarkEventAction> SetReadyAsync(
        Guid actionId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks an action as in progress.
    /// </summary>
    Task<BookmarkEventAction> SetInProgressAsync(
        Guid actionId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks an action as completed.
    /// </summary>
    Task<BookmarkEventAction> CompleteActionAsync(
        Guid actionId,
        string? content = null,
        string? externalRecordId = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks a question action as answered with the answer text.
    /// </summary>
    Task<BookmarkEventAction> CompleteQuestionAsync(
        Guid actionId,
        string answer,
        string? answeredByUserId = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks a CRM action as completed with the external record ID.
    /// </summary>
    Task<BookmarkEventAction> CompleteCRMActionAsync(
        Guid actionId,
        string externalRecordId,
        string? sObjectType = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Marks an action as failed with error details.
    /// </summary>
    Task<BookmarkEventAction> FailActionAsync(
        Guid actionId,
        string errorMessage,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Skips an action with optional reason.
    /// </summary>
    Task<BookmarkEventAction> SkipActionAsync(
        Guid actionId,
        string? reason = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an action's content.
    /// </summary>
    Task<BookmarkEventAction> UpdateContentAsync(
        Guid actionId,
        string content,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an action's fields.
    /// </summary>
    Task<BookmarkEventAction> UpdateFieldsAsync(
        Guid actionId,
        Dictionary<string, string> fields,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Merges additional fields into an action's existing fields.
    /// </summary>
    Task<BookmarkEventAction> MergeFieldsAsync(
        Guid actionId,
        Dictionary<string, string> additionalFields,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an action's transcript quote.
    /// </summary>
    Task<BookmarkEventAction> UpdateTranscriptQuoteAsync(
        Guid actionId,
        string transcriptQuote,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates an action's rationale.
    /// </summary>
    Task<BookmarkEventAction> UpdateRationaleAsync(
        Guid actionId,
        string rationale,
        CancellationToken cancellationToken = default);

    #endregion

    #region Queries

    /// <summary>
    /// Gets an action by its ID.
    /// </summary>
    Task<BookmarkEventAction?> GetByIdAsync(
        Guid actionId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all actions for a specific bookmark event.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetByEventIdAsync(
        Guid eventId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all actions for a specific call.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetByCallIdAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets actions by status.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetByStatusAsync(
        Guid callId,
        ActionExecutionStatus status,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets actions by type.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetByTypeAsync(
        Guid callId,
        ActionType type,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets pending actions (Pending or Ready status).
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetPendingActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all pending questions for a call.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetPendingQuestionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets completed actions.
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetCompletedActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets CRM actions (case, lead, opportunity, contact).
    /// </summary>
    Task<IEnumerable<BookmarkEventAction>> GetCRMActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    #endregion

    #region Batch Operations

    /// <summary>
    /// Completes all pending actions for a call.
    /// </summary>
    Task<int> CompleteAllPendingAsync(
        Guid callId,
        string completionReason,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Skips all pending actions for a call.
    /// </summary>
    Task<int> SkipAllPendingAsync(
        Guid callId,
        string reason,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Retries all failed actions for a call.
    /// </summary>
    Task<int> RetryAllFailedAsync(
        Guid callId,
        CancellationToken cancellationToken = default);

    #endregion
}
