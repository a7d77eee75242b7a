/*
 * Creates, changes and queries bookmark actions tied to a call and, optionally, to one bookmark
 * event, reading rows through the repository's context and writing through its AddAsync,
 * UpdateAsync and UpdateRangeAsync methods. The typed creation helpers each fill a fixed action
 * type and derived description or fields, then funnel into CreateActionAsync, which starts every
 * action as Pending. Each single-action update first loads the row with GetActionOrThrowAsync,
 * changes properties in memory and then hands the whole entity to UpdateAsync. The bulk methods
 * reuse the read queries to pick their targets and then send all changed rows in one
 * UpdateRangeAsync call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Implementation of IBookmarkActionService
/// </summary>
public class BookmarkActionService : IBookmarkActionService
{
    /// <summary>
    /// Used for every write; reads go through its GetContext() rather than through repository query
    /// methods.
    /// </summary>
    private readonly IEntityV2Repository<BookmarkEventAction> _repository;
    private readonly ILogger<BookmarkActionService> _logger;

    public BookmarkActionService(
        IEntityV2Repository<BookmarkEventAction> repository,
        ILogger<BookmarkActionService> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    #region Create Actions

    /// <summary>
    /// Base of all single-action creation: builds the entity with status Pending and passes it to
    /// AddAsync under the given tenant code. Optional arguments left null stay null on the entity;
    /// no field is validated or defaulted here.
    /// </summary>
    public async Task<BookmarkEventAction> CreateActionAsync(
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
        CancellationToken cancellationToken = default)
    {
        var action = new BookmarkEventAction
        {
            TenantCode = tenantCode,
            BookmarkEventId = bookmarkEventId,
            CallId = callId,
            ActionType = actionType,
            Status = ActionExecutionStatus.Pending,
            ActionDescription = actionDescription,
            Content = content,
            SObjectType = sObjectType,
            Fields = fields,
            Rationale = rationale,
            TranscriptQuote = transcriptQuote
        };

        await _repository.AddAsync(tenantCode, action, cancellationToken);

        // The logged Id is whatever the entity holds once AddAsync has returned.
        _logger.LogInformation(
            "Created BookmarkEventAction {ActionId} of type {ActionType} for event {EventId} on call {CallId}",
            action.Id, actionType, bookmarkEventId, callId);

        return action;
    }

    /// <summary>
    /// Same as CreateActionAsync but leaves BookmarkEventId null, so the action is found by
    /// call-based queries and never by GetByEventIdAsync.
    /// </summary>
    public async Task<BookmarkEventAction> CreateStandaloneActionAsync(
        Guid callId,
        string tenantCode,
        ActionType actionType,
        string? actionDescription = null,
        string? content = null,
        string? sObjectType = null,
        Dictionary<string, string>? fields = null,
        string? rationale = null,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default)
    {
        var action = new BookmarkEventAction
        {
            TenantCode = tenantCode,
            BookmarkEventId = null, // No specific bookmark event
            CallId = callId,
            ActionType = actionType,
            Status = ActionExecutionStatus.Pending,
            ActionDescription = actionDescription,
            Content = content,
            SObjectType = sObjectType,
            Fields = fields,
            Rationale = rationale,
            TranscriptQuote = transcriptQuote
        };

        await _repository.AddAsync(tenantCode, action, cancellationToken);

        _logger.LogInformation(
            "Created standalone BookmarkEventAction {ActionId} of type {ActionType} on call {CallId}",
            action.Id, actionType, callId);

        return action;
    }

    /// <summary>
    /// Falls back to a fixed description only when actionDescription is null; an empty string is
    /// kept as given.
    /// </summary>
    public Task<BookmarkEventAction> CreateQuestionActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string? actionDescription = null,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Question,
            actionDescription ?? "Customer question requires answer",
            null,
            null,
            null,
            null,
            null,
            cancellationToken);
    }

    /// <summary>
    /// The description is built from the object type, e.g. sObjectType "Case" gives "Create Case";
    /// the pre-filled fields dictionary is stored as passed.
    /// </summary>
    public Task<BookmarkEventAction> CreateCaseActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string sObjectType,
        Dictionary<string, string> preFilledFields,
        string? rationale = null,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Case,
            $"Create {sObjectType}",
            null,
            sObjectType,
            preFilledFields,
            rationale,
            transcriptQuote,
            cancellationToken);
    }

    /// <summary>
    /// Fixes both the description and SObjectType to the Opportunity wording; no transcript quote
    /// can be passed through this helper.
    /// </summary>
    public Task<BookmarkEventAction> CreateOpportunityActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        Dictionary<string, string> preFilledFields,
        string? rationale = null,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Opportunity,
            "Create Opportunity",
            null,
            "Opportunity",
            preFilledFields,
            rationale,
            null,
            cancellationToken);
    }

    /// <summary>
    /// The note text is stored as Content while the description is always the fixed "Add Note".
    /// </summary>
    public Task<BookmarkEventAction> CreateNoteActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string noteContent,
        string? transcriptQuote = null,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Note,
            "Add Note",
            noteContent,
            null,
            null,
            null,
            transcriptQuote,
            cancellationToken);
    }

    /// <summary>
    /// Builds the Fields dictionary from the arguments and stores the task text twice, as
    /// ActionDescription and as Fields["Description"].
    /// </summary>
    public Task<BookmarkEventAction> CreateTaskActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string taskDescription,
        DateTime? dueDate = null,
        string? assignToUserId = null,
        CancellationToken cancellationToken = default)
    {
        var fields = new Dictionary<string, string>
        {
            ["Description"] = taskDescription
        };
        if (dueDate.HasValue)
        {
            // Only the date part is kept in yyyy-MM-dd form, so any time of day on dueDate is
            // dropped.
            fields["DueDate"] = dueDate.Value.ToString("yyyy-MM-dd");
        }
        // A null or empty assignee adds no AssigneeId key rather than an empty value.
        if (!string.IsNullOrEmpty(assignToUserId))
        {
            fields["AssigneeId"] = assignToUserId;
        }

        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Task,
            taskDescription,
            null,
            "Task",
            fields,
            null,
            null,
            cancellationToken);
    }

    /// <summary>
    /// The same description string is used for both ActionDescription and Content.
    /// </summary>
    public Task<BookmarkEventAction> CreateNextStepActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string description,
        string? rationale = null,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.NextStep,
            description,
            description,
            null,
            null,
            rationale,
            null,
            cancellationToken);
    }

    /// <summary>
    /// The alert message is stored in both ActionDescription and Content.
    /// </summary>
    public Task<BookmarkEventAction> CreateAlertActionAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        string alertMessage,
        CancellationToken cancellationToken = default)
    {
        return CreateActionAsync(
            bookmarkEventId,
            callId,
            tenantCode,
            ActionType.Alert,
            alertMessage,
            alertMessage,
            null,
            null,
            null,
            null,
            cancellationToken);
    }

    /// <summary>
    /// Creates one action per request, in order and one at a time, all under the same event, call
    /// and tenant.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> CreateActionsAsync(
        Guid bookmarkEventId,
        Guid callId,
        string tenantCode,
        IEnumerable<CreateActionRequest> requests,
        CancellationToken cancellationToken = default)
    {
        var actions = new List<BookmarkEventAction>();

        // An empty request sequence yields an empty list with no repository calls; if one creation
        // throws, the requests before it have already gone through AddAsync and are not undone
        // here.
        foreach (var request in requests)
        {
            var action = await CreateActionAsync(
                bookmarkEventId,
                callId,
                tenantCode,
                request.ActionType,
                request.ActionDescription,
                request.Content,
                request.SObjectType,
                request.Fields,
                request.Rationale,
                request.TranscriptQuote,
                cancellationToken);

            actions.Add(action);
        }

        return actions;
    }

    #endregion

    #region Update Actions

    /// <summary>
    /// Sets only Status; IsCompleted, CompletedAt and ErrorMessage are left as they are, so moving
    /// to Completed through this path does not mark the action completed for queries that test
    /// IsCompleted. A missing or soft-deleted id throws KeyNotFoundException before any write.
    /// </summary>
    public async Task<BookmarkEventAction> UpdateStatusAsync(
        Guid actionId,
        ActionExecutionStatus newStatus,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        action.Status = newStatus;
        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    public Task<BookmarkEventAction> SetReadyAsync(Guid actionId, CancellationToken cancellationToken = default)
    {
        return UpdateStatusAsync(actionId, ActionExecutionStatus.Ready, cancellationToken);
    }

    public Task<BookmarkEventAction> SetInProgressAsync(Guid actionId, CancellationToken cancellationToken = default)
    {
        return UpdateStatusAsync(actionId, ActionExecutionStatus.InProgress, cancellationToken);
    }

    /// <summary>
    /// Marks the action completed in all three ways the queries test: status Completed, IsCompleted
    /// true and a UTC CompletedAt.
    /// </summary>
    public async Task<BookmarkEventAction> CompleteActionAsync(
        Guid actionId,
        string? content = null,
        string? externalRecordId = null,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);

        action.Status = ActionExecutionStatus.Completed;
        action.IsCompleted = true;
        action.CompletedAt = DateTime.UtcNow;

        // Null or empty arguments keep the stored Content and ExternalRecordId instead of clearing
        // them.
        if (!string.IsNullOrEmpty(content))
        {
            action.Content = content;
        }
        if (!string.IsNullOrEmpty(externalRecordId))
        {
            action.ExternalRecordId = externalRecordId;
        }

        await _repository.UpdateAsync(action, cancellationToken);

        _logger.LogInformation("Completed action {ActionId}", actionId);

        return action;
    }

    /// <summary>
    /// Unlike the other completion methods, this one checks the action type and throws
    /// InvalidOperationException for anything but Question, before any change is written.
    /// </summary>
    public async Task<BookmarkEventAction> CompleteQuestionAsync(
        Guid actionId,
        string answer,
        string? answeredByUserId = null,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);

        if (action.ActionType != ActionType.Question)
        {
            throw new InvalidOperationException($"Action {actionId} is not a Question action");
        }

        // The answer replaces Content unconditionally, even when it is empty.
        action.Content = answer;
        action.Status = ActionExecutionStatus.Completed;
        action.IsCompleted = true;
        action.CompletedAt = DateTime.UtcNow;

        if (!string.IsNullOrEmpty(answeredByUserId))
        {
            // Fields may be null on older actions, so it is created on demand; an existing
            // AnsweredBy value is overwritten and other keys are kept.
            action.Fields ??= new Dictionary<string, string>();
            action.Fields["AnsweredBy"] = answeredByUserId;
        }

        await _repository.UpdateAsync(action, cancellationToken);

        _logger.LogInformation("Question {ActionId} answered", actionId);

        return action;
    }

    /// <summary>
    /// Does not check the action type, so any action can be completed with an external record id
    /// through this path.
    /// </summary>
    public async Task<BookmarkEventAction> CompleteCRMActionAsync(
        Guid actionId,
        string externalRecordId,
        string? sObjectType = null,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);

        // The record id is always assigned, while SObjectType is only replaced when a non-empty
        // value is given.
        action.ExternalRecordId = externalRecordId;
        action.Status = ActionExecutionStatus.Completed;
        action.IsCompleted = true;
        action.CompletedAt = DateTime.UtcNow;

        if (!string.IsNullOrEmpty(sObjectType))
        {
            action.SObjectType = sObjectType;
        }

        await _repository.UpdateAsync(action, cancellationToken);

        _logger.LogInformation(
            "CRM action {ActionId} completed with record {RecordId}",
            actionId, externalRecordId);

        return action;
    }

    /// <summary>
    /// Sets status Failed and the error text but leaves IsCompleted untouched, so a failed question
    /// still counts as pending in GetPendingQuestionsAsync.
    /// </summary>
    public async Task<BookmarkEventAction> FailActionAsync(
        Guid actionId,
        string errorMessage,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);

        action.Status = ActionExecutionStatus.Failed;
        action.ErrorMessage = errorMessage;
        await _repository.UpdateAsync(action, cancellationToken);

        _logger.LogWarning("Action {ActionId} failed: {Error}", actionId, errorMessage);

        return action;
    }

    /// <summary>
    /// The skip reason is stored in Rationale, overwriting any earlier rationale; a null or empty
    /// reason keeps the existing one. IsCompleted is not set.
    /// </summary>
    public async Task<BookmarkEventAction> SkipActionAsync(
        Guid actionId,
        string? reason = null,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);

        action.Status = ActionExecutionStatus.Skipped;
        if (!string.IsNullOrEmpty(reason))
        {
            action.Rationale = reason;
        }
        await _repository.UpdateAsync(action, cancellationToken);

        _logger.LogInformation("Action {ActionId} skipped: {Reason}", actionId, reason);

        return action;
    }

    public async Task<BookmarkEventAction> UpdateContentAsync(
        Guid actionId,
        string content,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        action.Content = content;
        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    /// <summary>
    /// Replaces the whole Fields dictionary, dropping keys not present in the new one; use
    /// MergeFieldsAsync to keep them.
    /// </summary>
    public async Task<BookmarkEventAction> UpdateFieldsAsync(
        Guid actionId,
        Dictionary<string, string> fields,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        action.Fields = fields;
        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    /// <summary>
    /// Overlays keys onto the stored fields: stored {"A":"1","B":"2"} merged with {"B":"3","C":"4"}
    /// becomes {"A":"1","B":"3","C":"4"}.
    /// </summary>
    public async Task<BookmarkEventAction> MergeFieldsAsync(
        Guid actionId,
        Dictionary<string, string> additionalFields,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        // A null Fields is replaced by an empty dictionary first so the merge loop can write into
        // it.
        action.Fields ??= new Dictionary<string, string>();

        foreach (var kvp in additionalFields)
        {
            action.Fields[kvp.Key] = kvp.Value;
        }

        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    public async Task<BookmarkEventAction> UpdateTranscriptQuoteAsync(
        Guid actionId,
        string transcriptQuote,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        action.TranscriptQuote = transcriptQuote;
        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    public async Task<BookmarkEventAction> UpdateRationaleAsync(
        Guid actionId,
        string rationale,
        CancellationToken cancellationToken = default)
    {
        var action = await GetActionOrThrowAsync(actionId, cancellationToken);
        action.Rationale = rationale;
        await _repository.UpdateAsync(action, cancellationToken);
        return action;
    }

    #endregion

    #region Read Actions

    /// <summary>
    /// Returns null for a missing or soft-deleted id, whereas the update methods throw for the same
    /// case.
    /// </summary>
    public async Task<BookmarkEventAction?> GetByIdAsync(
        Guid actionId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .FirstOrDefaultAsync(a => a.Id == actionId && !a.IsDeleted, cancellationToken);
    }

    /// <summary>
    /// The only list query here that does not load the related BookmarkEvent; results are oldest
    /// first by CreatedDate.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> GetByEventIdAsync(
        Guid eventId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Where(a => a.BookmarkEventId == eventId && !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<BookmarkEventAction>> GetByCallIdAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        // Loads the related BookmarkEvent with each action; standalone actions have none to load.
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId && !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<BookmarkEventAction>> GetByStatusAsync(
        Guid callId,
        ActionExecutionStatus status,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId && a.Status == status && !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<BookmarkEventAction>> GetByTypeAsync(
        Guid callId,
        ActionType type,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId && a.ActionType == type && !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Pending here means status Pending or Ready; InProgress, Failed, Skipped and Completed rows
    /// are excluded. The bulk complete and skip methods use this set as their targets.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> GetPendingActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId &&
                       (a.Status == ActionExecutionStatus.Pending || a.Status == ActionExecutionStatus.Ready) &&
                       !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Filters on IsCompleted rather than Status, so Failed and Skipped questions, which never set
    /// IsCompleted, are returned along with open ones.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> GetPendingQuestionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId &&
                       a.ActionType == ActionType.Question &&
                       !a.IsCompleted &&
                       !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Filters on Status rather than IsCompleted and orders by CompletedAt with the newest
    /// completion first.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> GetCompletedActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId &&
                       a.Status == ActionExecutionStatus.Completed &&
                       !a.IsDeleted)
            .OrderByDescending(a => a.CompletedAt)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Keeps only action types in CrmActionTypes; EF Core turns the Contains call into a membership
    /// test in the query.
    /// </summary>
    public async Task<IEnumerable<BookmarkEventAction>> GetCRMActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.CallId == callId &&
                       CrmActionTypes.Contains(a.ActionType) &&
                       !a.IsDeleted)
            .OrderBy(a => a.CreatedDate)
            .ToListAsync(cancellationToken);
    }

    #endregion

    #region Bulk Operations

    /// <summary>
    /// Completes every Pending or Ready action of the call and returns how many were changed; zero
    /// matches return 0 and skip the repository call.
    /// </summary>
    public async Task<int> CompleteAllPendingAsync(
        Guid callId,
        string completionReason,
        CancellationToken cancellationToken = default)
    {
        var pendingActions = (await GetPendingActionsAsync(callId, cancellationToken)).ToList();

        foreach (var action in pendingActions)
        {
            action.Status = ActionExecutionStatus.Completed;
            action.IsCompleted = true;
            // DateTime.UtcNow is read once per action, so timestamps within one batch can differ
            // slightly.
            action.CompletedAt = DateTime.UtcNow;
            // The completion reason only fills a null Content; existing content, including an
            // empty string, is kept.
            action.Content = action.Content ?? completionReason;
        }

        // Guards against calling UpdateRangeAsync with an empty array.
        if (pendingActions.Any())
        {
            await _repository.UpdateRangeAsync(pendingActions.ToArray(), cancellationToken);
        }

        _logger.LogInformation(
            "Completed {Count} pending actions for call {CallId}",
            pendingActions.Count, callId);

        return pendingActions.Count;
    }

    /// <summary>
    /// Unlike SkipActionAsync, this overwrites Rationale on every target with the given reason,
    /// even when it is empty.
    /// </summary>
    public async Task<int> SkipAllPendingAsync(
        Guid callId,
        string reason,
        CancellationToken cancellationToken = default)
    {
        var pendingActions = (await GetPendingActionsAsync(callId, cancellationToken)).ToList();

        foreach (var action in pendingActions)
        {
            action.Status = ActionExecutionStatus.Skipped;
            action.Rationale = reason;
        }

        if (pendingActions.Any())
        {
            await _repository.UpdateRangeAsync(pendingActions.ToArray(), cancellationToken);
        }

        _logger.LogInformation(
            "Skipped {Count} pending actions for call {CallId}: {Reason}",
            pendingActions.Count, callId, reason);

        return pendingActions.Count;
    }

    /// <summary>
    /// Moves every Failed action of the call back to Pending and clears its error text, so they
    /// show up again in GetPendingActionsAsync; the number reset is returned.
    /// </summary>
    public async Task<int> RetryAllFailedAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        var failedActions = (await GetByStatusAsync(callId, ActionExecutionStatus.Failed, cancellationToken)).ToList();

        foreach (var action in failedActions)
        {
            action.Status = ActionExecutionStatus.Pending;
            action.ErrorMessage = null;
        }

        if (failedActions.Any())
        {
            await _repository.UpdateRangeAsync(failedActions.ToArray(), cancellationToken);
        }

        _logger.LogInformation(
            "Reset {Count} failed actions for call {CallId} to pending",
            failedActions.Count, callId);

        return failedActions.Count;
    }

    #endregion

    #region Private Helpers

    /// <summary>
    /// Shared lookup for all single-action updates: same filter as GetByIdAsync, but a missing or
    /// soft-deleted row raises KeyNotFoundException so callers never get null.
    /// </summary>
    private async Task<BookmarkEventAction> GetActionOrThrowAsync(Guid actionId, CancellationToken cancellationToken)
    {
        var action = await _repository.GetContext().BookmarkEventActions
            .FirstOrDefaultAsync(a => a.Id == actionId && !a.IsDeleted, cancellationToken);

        if (action == null)
        {
            throw new KeyNotFoundException($"BookmarkEventAction {actionId} not found");
        }

        return action;
    }

    /// <summary>
    /// Action types counted as CRM actions by GetCRMActionsAsync; Task and Note are not included
    /// even though the Task helper sets an SObjectType.
    /// </summary>
    private static readonly HashSet<ActionType> CrmActionTypes = new()
    {
        ActionType.Case,
        ActionType.Opportunity,
        ActionType.Lead,
        ActionType.Contact,
        ActionType.Account
    };

    #endregion
}
