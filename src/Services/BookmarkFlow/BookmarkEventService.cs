/*
 * Records things that happen on a call as bookmark events, saves each through a tenant-scoped
 * repository and mirrors it into the call's activity log. Every create method funnels into
 * CreateEventAsync, which fixes category, source, confidence or channel. The paired variants then
 * pass the new event's Id to the action service to attach a follow-up action, so the event must be
 * created first. Reads query the repository's context directly and leave out events flagged
 * IsDeleted. Statistics load the matching rows and derive counts, rates and average completion
 * time from them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;

/// <summary>
/// Service for managing BookmarkEvent entities.
/// BookmarkEvent represents something that happened during a call (question, alert, etc.)
/// </summary>
public class BookmarkEventService : IBookmarkEventService
{
    /// <summary>
    /// Used both for writes through AddAsync, which takes the tenant code, and for reads through
    /// GetContext, whose BookmarkEvents and BookmarkEventActions sets are queried directly.
    /// </summary>
    private readonly IEntityV2Repository<BookmarkEvent> _repository;
    /// <summary>
    /// Creates follow-up actions linked to an event by its Id; only the paired create methods call
    /// it.
    /// </summary>
    private readonly IBookmarkActionService _actionService;
    /// <summary>
    /// Receives one activity entry from every CreateEventAsync call, plus an extra question entry
    /// from CreateQuestionEventAsync.
    /// </summary>
    private readonly ICallActivityService _activityService;
    private readonly ILogger<BookmarkEventService> _logger;

    public BookmarkEventService(
        IEntityV2Repository<BookmarkEvent> repository,
        IBookmarkActionService actionService,
        ICallActivityService activityService,
        ILogger<BookmarkEventService> logger)
    {
        _repository = repository;
        _actionService = actionService;
        _activityService = activityService;
        _logger = logger;
    }

    #region Create Operations

    /// <summary>
    /// Every other create method in this service ends up here, so changes to defaults or logging
    /// apply to all of them. agentId is read only when source is Manual.
    /// </summary>
    public async Task<BookmarkEvent> CreateEventAsync(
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
        CancellationToken cancellationToken = default)
    {
        // Missing confidence is stored as 1.0 and a missing offset as 0, so events without an
        // offset sort first in the per-call lists. ExternalRecordId is required, so a new event,
        // with no external record yet, stores an empty one.
        var bookmarkEvent = new BookmarkEvent
        {
            TenantCode = tenantCode,
            CallId = callId,
            RuleId = ruleId,
            ExternalRecordId = string.Empty,
            Category = category,
            Source = source,
            MatchedText = matchedText,
            Confidence = confidence ?? 1.0,
            Channel = channel,
            OffsetSeconds = offsetSeconds ?? 0,
            Timestamp = DateTime.UtcNow
        };

        // The activity entry below and any action created by callers reference bookmarkEvent.Id,
        // which is read only after this add.
        await _repository.AddAsync(tenantCode, bookmarkEvent, cancellationToken);

        // Log to activity
        if (source == BookmarkEventSource.Manual)
        {
            // Manual events log the agent, stored as "unknown" when agentId is null, and pass no
            // offset or confidence to the activity log.
            await _activityService.LogManualBookmarkAsync(
                callId,
                tenantCode,
                agentId ?? "unknown",
                bookmarkEvent.Id,
                matchedText,
                null,
                cancellationToken);
        }
        else
        {
            // Map channel to SpeakerChannel
            var speakerChannel = channel.Equals("agent", StringComparison.OrdinalIgnoreCase) 
                ? SpeakerChannel.Agent 
                : SpeakerChannel.Customer;
            
            // Only a channel equal to "agent", ignoring case, maps to Agent; any other value,
            // including unexpected ones, maps to Customer. The offset is converted to milliseconds
            // and truncated by the int cast, e.g. 12.3456 s becomes 12345 ms. The activity log
            // gets the caller's raw nullable offset and confidence, not the 1.0 and 0 defaults
            // stored on the event.
            await _activityService.LogRuleBookmarkAsync(
                callId,
                tenantCode,
                bookmarkEvent.Id,
                matchedText,
                speakerChannel,
                startTimeMs: offsetSeconds.HasValue ? (int)(offsetSeconds.Value * 1000) : null,
                confidenceScore: confidence,
                cancellationToken: cancellationToken);
        }

        // Logged after the activity entry, so this line is reached only if both the add and the
        // activity call complete.
        _logger.LogInformation(
            "Created BookmarkEvent {EventId} for call {CallId}, category {Category}",
            bookmarkEvent.Id, callId, category);

        return bookmarkEvent;
    }

    /// <summary>
    /// Sets source RuleMatch and the rule Id, which is what lets GetByRuleIdAsync find these events
    /// later.
    /// </summary>
    public async Task<BookmarkEvent> CreateFromRuleMatchAsync(
        Guid callId,
        string tenantCode,
        Guid ruleId,
        string matchedText,
        BookmarkEventCategory category,
        double? confidence = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default)
    {
        return await CreateEventAsync(
            callId,
            tenantCode,
            category,
            BookmarkEventSource.RuleMatch,
            matchedText,
            ruleId: ruleId,
            confidence: confidence,
            offsetSeconds: offsetSeconds,
            channel: channel,
            cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Sets source AIDetection with the given score as confidence and no rule Id, so
    /// GetByRuleIdAsync never returns these events. They go through the non-manual activity path.
    /// </summary>
    public async Task<BookmarkEvent> CreateFromAIDetectionAsync(
        Guid callId,
        string tenantCode,
        string matchedText,
        BookmarkEventCategory category,
        double confidenceScore,
        string? rationale = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default)
    {
        return await CreateEventAsync(
            callId,
            tenantCode,
            category,
            BookmarkEventSource.AIDetection,
            matchedText,
            confidence: confidenceScore,
            offsetSeconds: offsetSeconds,
            channel: channel,
            cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Fixes confidence at 1.0 and channel at "agent". The description, or "Manual bookmark" when
    /// it is null, becomes the event's matched text.
    /// </summary>
    public async Task<BookmarkEvent> CreateManualBookmarkAsync(
        Guid callId,
        string tenantCode,
        string agentId,
        BookmarkEventCategory category,
        string? description = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default)
    {
        return await CreateEventAsync(
            callId,
            tenantCode,
            category,
            BookmarkEventSource.Manual,
            description ?? "Manual bookmark",
            agentId: agentId,
            confidence: 1.0,
            offsetSeconds: offsetSeconds,
            channel: "agent",
            cancellationToken: cancellationToken);
    }

    /// <summary>
    /// The event is created and logged first, then one action of the given type is attached to it.
    /// Both are returned as a tuple.
    /// </summary>
    public async Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateEventWithActionAsync(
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
        CancellationToken cancellationToken = default)
    {
        // Arguments are positional here: ruleId, then null for agentId, then confidence, offset
        // and channel. A Manual source through this method therefore logs the agent as "unknown".
        var evt = await CreateEventAsync(
            callId,
            tenantCode,
            category,
            source,
            matchedText,
            ruleId,
            null,
            confidence,
            offsetSeconds,
            channel,
            cancellationToken);

        // The new event's Id and the call Id link the action back to both.
        var action = await _actionService.CreateActionAsync(
            evt.Id,
            callId,
            tenantCode,
            actionType,
            actionDescription,
            cancellationToken: cancellationToken);

        return (evt, action);
    }

    /// <summary>
    /// Category is fixed to Question and the question text becomes the matched text.
    /// GetUnansweredQuestionsAsync and GetQuestionStatsAsync read these events together with their
    /// actions.
    /// </summary>
    public async Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateQuestionEventAsync(
        Guid callId,
        string tenantCode,
        string questionText,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? confidenceScore = null,
        double? offsetSeconds = null,
        string channel = "customer",
        CancellationToken cancellationToken = default)
    {
        var evt = await CreateEventAsync(
            callId,
            tenantCode,
            BookmarkEventCategory.Question,
            source,
            questionText,
            ruleId,
            confidence: confidenceScore,
            offsetSeconds: offsetSeconds,
            channel: channel,
            cancellationToken: cancellationToken);

        // Runs after the event exists, because it needs evt.Id.
        var action = await _actionService.CreateQuestionActionAsync(
            evt.Id,
            callId,
            tenantCode,
            questionText,
            cancellationToken);

        // Writes a second activity entry for the same event, in addition to the bookmark entry
        // from CreateEventAsync, whatever the source is.
        await _activityService.LogAIQuestionAsync(callId, tenantCode, questionText, evt.Id, cancellationToken: cancellationToken);

        return (evt, action);
    }

    /// <summary>
    /// Confidence is fixed at 1.0 and channel is left at its "customer" default. The trigger text
    /// goes on the event and the suggested step goes on the action.
    /// </summary>
    public async Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateNextStepEventAsync(
        Guid callId,
        string tenantCode,
        string triggerText,
        string suggestedNextStep,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default)
    {
        var evt = await CreateEventAsync(
            callId,
            tenantCode,
            BookmarkEventCategory.NextStepTrigger,
            source,
            triggerText,
            ruleId,
            confidence: 1.0,
            offsetSeconds: offsetSeconds,
            cancellationToken: cancellationToken);

        // The fifth argument is passed as null.
        var action = await _actionService.CreateNextStepActionAsync(
            evt.Id,
            callId,
            tenantCode,
            suggestedNextStep,
            null,
            cancellationToken);

        return (evt, action);
    }

    /// <summary>
    /// Confidence is fixed at 1.0 and channel at the "customer" default. matchedText is stored on
    /// the event and alertMessage on the action.
    /// </summary>
    public async Task<(BookmarkEvent Event, BookmarkEventAction Action)> CreateAlertEventAsync(
        Guid callId,
        string tenantCode,
        string matchedText,
        string alertMessage,
        BookmarkEventSource source,
        Guid? ruleId = null,
        double? offsetSeconds = null,
        CancellationToken cancellationToken = default)
    {
        var evt = await CreateEventAsync(
            callId,
            tenantCode,
            BookmarkEventCategory.Alert,
            source,
            matchedText,
            ruleId,
            confidence: 1.0,
            offsetSeconds: offsetSeconds,
            cancellationToken: cancellationToken);

        var action = await _actionService.CreateAlertActionAsync(
            evt.Id,
            callId,
            tenantCode,
            alertMessage,
            cancellationToken);

        return (evt, action);
    }

    #endregion

    #region Read Operations

    /// <summary>
    /// Filters only by Id and the deleted flag. Returns null both when no row exists and when the
    /// event is soft-deleted.
    /// </summary>
    public async Task<BookmarkEvent?> GetByIdAsync(
        Guid eventId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .FirstOrDefaultAsync(e => e.Id == eventId && !e.IsDeleted, cancellationToken);
    }

    /// <summary>
    /// Same lookup as GetByIdAsync, but loads the event's Actions collection in the same query.
    /// </summary>
    public async Task<BookmarkEvent?> GetByIdWithActionsAsync(
        Guid eventId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Include(e => e.Actions)
            .FirstOrDefaultAsync(e => e.Id == eventId && !e.IsDeleted, cancellationToken);
    }

    /// <summary>
    /// Ascending by OffsetSeconds, so events stored with the default offset of 0 come first. Ties
    /// have no defined order.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetByCallIdAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Where(e => e.CallId == callId && !e.IsDeleted)
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<BookmarkEvent>> GetByCallIdWithActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Include(e => e.Actions)
            .Where(e => e.CallId == callId && !e.IsDeleted)
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Newest first by Timestamp and capped at limit rows, e.g. limit 100 returns at most the 100
    /// latest events for the rule. Events created without a rule Id never match.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetByRuleIdAsync(
        Guid ruleId,
        int limit = 100,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Where(e => e.RuleId == ruleId && !e.IsDeleted)
            .OrderByDescending(e => e.Timestamp)
            .Take(limit)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Same per-call filter and offset ordering as GetByCallIdAsync, narrowed to one category.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetByCategoryAsync(
        Guid callId,
        BookmarkEventCategory category,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Where(e => e.CallId == callId && e.Category == category && !e.IsDeleted)
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// Same per-call filter and offset ordering, narrowed to one source such as Manual or
    /// RuleMatch.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetBySourceAsync(
        Guid callId,
        BookmarkEventSource source,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Where(e => e.CallId == callId && e.Source == source && !e.IsDeleted)
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// An event qualifies if at least one of its actions is Pending or Ready. Include still loads
    /// all its actions, not only the matching ones.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetEventsWithPendingActionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Include(e => e.Actions)
            .Where(e => e.CallId == callId && 
                       !e.IsDeleted &&
                       e.Actions.Any(a => a.Status == ActionExecutionStatus.Pending || 
                                         a.Status == ActionExecutionStatus.Ready))
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    /// <summary>
    /// A question event qualifies only if it has at least one incomplete Question-type action, so
    /// questions with no such action never appear here. An event with both a completed and an
    /// incomplete Question action appears here and also counts as answered in
    /// GetQuestionStatsAsync.
    /// </summary>
    public async Task<IEnumerable<BookmarkEvent>> GetUnansweredQuestionsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        return await _repository.GetContext().BookmarkEvents
            .Include(e => e.Actions)
            .Where(e => e.CallId == callId && 
                       e.Category == BookmarkEventCategory.Question &&
                       !e.IsDeleted &&
                       e.Actions.Any(a => a.ActionType == ActionType.Question && !a.IsCompleted))
            .OrderBy(e => e.OffsetSeconds)
            .ToListAsync(cancellationToken);
    }

    #endregion

    #region Statistics

    /// <summary>
    /// Grouping and counting run in the database. Categories with no events are absent from the
    /// dictionary rather than mapped to 0.
    /// </summary>
    public async Task<Dictionary<BookmarkEventCategory, int>> GetEventCountsByCategoryAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        var counts = await _repository.GetContext().BookmarkEvents
            .Where(e => e.CallId == callId && !e.IsDeleted)
            .GroupBy(e => e.Category)
            .Select(g => new { Category = g.Key, Count = g.Count() })
            .ToListAsync(cancellationToken);

        return counts.ToDictionary(x => x.Category, x => x.Count);
    }

    public async Task<(int TotalQuestions, int AnsweredQuestions, double AnswerRate)> GetQuestionStatsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        // Loads every non-deleted question event for the call, with its actions, into memory.
        var questions = await _repository.GetContext().BookmarkEvents
            .Include(e => e.Actions)
            .Where(e => e.CallId == callId && 
                       e.Category == BookmarkEventCategory.Question &&
                       !e.IsDeleted)
            .ToListAsync(cancellationToken);

        var total = questions.Count;
        // A question counts as answered when any of its Question-type actions is completed. The
        // null-conditional with == true counts a null Actions collection as unanswered.
        var answered = questions.Count(e => 
            e.Actions?.Any(a => a.ActionType == ActionType.Question && a.IsCompleted) == true);
        // For example, 3 answered out of 4 gives 0.75. With no questions the rate is 0 instead of
        // dividing by zero.
        var rate = total > 0 ? (double)answered / total : 0;

        return (total, answered, rate);
    }

    public async Task<ActionCompletionStats> GetActionCompletionStatsAsync(
        Guid callId,
        CancellationToken cancellationToken = default)
    {
        // Finds actions through their event's CallId. Only the action's own IsDeleted flag is
        // filtered, so actions on soft-deleted events are still counted.
        var actions = await _repository.GetContext().BookmarkEventActions
            .Include(a => a.BookmarkEvent)
            .Where(a => a.BookmarkEvent.CallId == callId && !a.IsDeleted)
            .ToListAsync(cancellationToken);

        var completedActions = actions.Where(a => a.Status == ActionExecutionStatus.Completed).ToList();
        
        TimeSpan? avgTime = null;
        // Only completed actions with both timestamps feed the average; the rest still count in
        // CompletedCount.
        var completedWithTimes = completedActions.Where(a => a.CompletedAt.HasValue && a.CreatedDate.HasValue).ToList();
        if (completedWithTimes.Any())
        {
            // Averages CompletedAt minus CreatedDate in seconds, e.g. durations of 30 s and 90 s
            // give 60 s. avgTime stays null when no completed action has both timestamps.
            var averageSeconds = completedWithTimes.Average(a => (a.CompletedAt!.Value - a.CreatedDate!.Value).TotalSeconds);
            avgTime = TimeSpan.FromSeconds(averageSeconds);
        }

        // Each status count filters the full action list, so an action whose status is not one of
        // these six appears only in TotalActions. CompletionRate is completed over total, e.g. 2
        // of 8 gives 0.25, and 0 when there are no actions.
        return new ActionCompletionStats
        {
            TotalActions = actions.Count,
            PendingCount = actions.Count(a => a.Status == ActionExecutionStatus.Pending),
            ReadyCount = actions.Count(a => a.Status == ActionExecutionStatus.Ready),
            InProgressCount = actions.Count(a => a.Status == ActionExecutionStatus.InProgress),
            CompletedCount = completedActions.Count,
            FailedCount = actions.Count(a => a.Status == ActionExecutionStatus.Failed),
            SkippedCount = actions.Count(a => a.Status == ActionExecutionStatus.Skipped),
            CompletionRate = actions.Count > 0 ? (double)completedActions.Count / actions.Count : 0,
            AverageCompletionTime = avgTime
        };
    }

    #endregion
}
